/*
 * Stand-in for Telerik's DragDropManager: the attached Drop and DragInitialize routed events that a
 * view wires in XAML. Each WPF drop raises Drop once, on the innermost element under the pointer,
 * and it bubbles to the handler; the element needs AllowDrop. DragInitialize is raised, on the
 * element pressed, once the left button is held and the pointer has moved past the system drag
 * distance; its handler starts the drag itself.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace Telerik.Windows.DragDrop
{
    public class DragEventArgs : RoutedEventArgs
    {
        public object Data { get; }

        public DragEventArgs(object data) : base(DragDropManager.DropEvent)
        {
            Data = data;
        }
    }

    public class DragInitializeEventArgs : RoutedEventArgs
    {
        public DragDropEffects AllowedEffects { get; set; }

        public DragInitializeEventArgs() : base(DragDropManager.DragInitializeEvent)
        {
        }
    }

    public delegate void DragEventHandler(object sender, DragEventArgs e);

    public delegate void DragInitializeEventHandler(object sender, DragInitializeEventArgs e);

    public static class DragDropManager
    {
        public static readonly RoutedEvent DropEvent =
            EventManager.RegisterRoutedEvent("Drop", RoutingStrategy.Bubble, typeof(DragEventHandler), typeof(DragDropManager));
        public static readonly RoutedEvent DragInitializeEvent =
            EventManager.RegisterRoutedEvent("DragInitialize", RoutingStrategy.Bubble, typeof(DragInitializeEventHandler), typeof(DragDropManager));

        private static EventArgs lastEvent;
        private static UIElement pressed;
        private static Point start;

        static DragDropManager()
        {
            EventManager.RegisterClassHandler(typeof(UIElement), UIElement.DropEvent, new System.Windows.DragEventHandler((s, e) =>
            {
                if (First(e)) ((UIElement)s).RaiseEvent(new DragEventArgs(e.Data));
            }), true);
            EventManager.RegisterClassHandler(typeof(UIElement), UIElement.MouseDownEvent, new MouseButtonEventHandler((s, e) =>
            {
                if (!First(e) || e.ChangedButton != MouseButton.Left) return;
                pressed = (UIElement)s;
                start = e.GetPosition(pressed);
            }), true);
            EventManager.RegisterClassHandler(typeof(UIElement), UIElement.MouseMoveEvent, new MouseEventHandler((s, e) =>
            {
                if (!First(e) || pressed == null) return;
                if (e.LeftButton != MouseButtonState.Pressed)
                {
                    pressed = null;
                    return;
                }
                Vector moved = e.GetPosition(pressed) - start;
                if (Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance && Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance) return;
                UIElement source = pressed;
                pressed = null;
                source.RaiseEvent(new DragInitializeEventArgs());
            }), true);
        }

        /// <summary>
        /// True the first time a bubbling event instance reaches a class handler, that is, on its
        /// innermost element.
        /// </summary>
        private static bool First(EventArgs e)
        {
            if (ReferenceEquals(e, lastEvent)) return false;
            lastEvent = e;
            return true;
        }

        public static void AddDropHandler(DependencyObject element, DragEventHandler handler)
        {
            ((UIElement)element).AddHandler(DropEvent, handler);
        }

        public static void AddDragInitializeHandler(DependencyObject element, DragInitializeEventHandler handler)
        {
            ((UIElement)element).AddHandler(DragInitializeEvent, handler);
        }
    }
}
