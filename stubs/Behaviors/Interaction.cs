/*
 * Stand-in for Microsoft.Xaml.Behaviors: Interaction.Triggers holds EventTriggers for an element;
 * each EventTrigger listens to the element's event named EventName and runs its actions, such as
 * InvokeCommandAction, which executes Command with CommandParameter. Triggers and actions are
 * Freezables held in the element's properties, so their bindings see the element's DataContext.
 */
using System;
using System.Collections.Specialized;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/xaml/behaviors", "Microsoft.Xaml.Behaviors")]

namespace Microsoft.Xaml.Behaviors
{
    public static class Interaction
    {
        private static readonly DependencyProperty TriggersProperty =
            DependencyProperty.RegisterAttached("ShadowTriggers", typeof(TriggerCollection), typeof(Interaction), new PropertyMetadata(null));

        public static TriggerCollection GetTriggers(DependencyObject obj)
        {
            TriggerCollection triggers = (TriggerCollection)obj.GetValue(TriggersProperty);
            if (triggers == null)
            {
                triggers = new TriggerCollection(obj);
                obj.SetValue(TriggersProperty, triggers);
            }
            return triggers;
        }
    }

    /// <summary>
    /// Attaches each trigger added to it to the element it belongs to.
    /// </summary>
    public class TriggerCollection : FreezableCollection<EventTrigger>
    {
        private readonly DependencyObject associatedObject;

        public TriggerCollection() : this(null)
        {
        }

        internal TriggerCollection(DependencyObject associatedObject)
        {
            this.associatedObject = associatedObject;
            ((INotifyCollectionChanged)this).CollectionChanged += (s, e) =>
            {
                // Only NewItems are handled: a trigger removed from this collection keeps
                // listening, whereas the library's collection detaches triggers it loses.
                foreach (EventTrigger trigger in e.NewItems ?? Array.Empty<EventTrigger>())
                {
                    trigger.Attach(this.associatedObject);
                }
            };
        }

        protected override Freezable CreateInstanceCore() => new TriggerCollection();
    }

    [ContentProperty(nameof(Actions))]
    public class EventTrigger : Freezable
    {
        private static readonly DependencyProperty ActionsProperty =
            DependencyProperty.Register("ShadowActions", typeof(FreezableCollection<TriggerAction>), typeof(EventTrigger), new PropertyMetadata(null));

        private string eventName;
        private DependencyObject source;

        /// <summary>
        /// XAML may set this before or after the trigger joins its element; either way it listens
        /// once both are known.
        /// </summary>
        public string EventName
        {
            get => eventName;
            set
            {
                eventName = value;
                // Setting EventName again adds a second handler while the old one stays; the
                // library's EventTrigger unhooks the old event first.
                Listen();
            }
        }

        public FreezableCollection<TriggerAction> Actions => (FreezableCollection<TriggerAction>)GetValue(ActionsProperty);

        public EventTrigger()
        {
            SetValue(ActionsProperty, new FreezableCollection<TriggerAction>());
        }

        internal void Attach(DependencyObject source)
        {
            this.source = source;
            Listen();
        }

        private void Listen()
        {
            // An unset EventName means the trigger never listens here; in the library it defaults
            // to Loaded.
            if (source == null || eventName == null) return;
            EventInfo info = source.GetType().GetEvent(eventName) ?? throw new ArgumentException($"{source.GetType()} has no event {eventName}");
            MethodInfo handler = typeof(EventTrigger).GetMethod(nameof(OnEvent), BindingFlags.Instance | BindingFlags.NonPublic);
            info.AddEventHandler(source, Delegate.CreateDelegate(info.EventHandlerType, this, handler));
        }

        private void OnEvent(object sender, EventArgs e)
        {
            foreach (TriggerAction action in Actions)
            {
                action.Invoke();
            }
        }

        protected override Freezable CreateInstanceCore() => new EventTrigger();
    }

    public abstract class TriggerAction : Freezable
    {
        internal abstract void Invoke();
    }

    public class InvokeCommandAction : TriggerAction
    {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register(nameof(Command), typeof(ICommand), typeof(InvokeCommandAction), new PropertyMetadata(null));
        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.Register(nameof(CommandParameter), typeof(object), typeof(InvokeCommandAction), new PropertyMetadata(null));

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        internal override void Invoke()
        {
            // Only Command and CommandParameter are used here; the library's actions also have
            // IsEnabled and PassEventArgsToCommand.
            if (Command != null && Command.CanExecute(CommandParameter))
            {
                Command.Execute(CommandParameter);
            }
        }

        protected override Freezable CreateInstanceCore() => new InvokeCommandAction();
    }
}
