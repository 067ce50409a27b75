/*
 * The music input panel: source, input gain, the chosen source's volume and pitch shift, bound to
 * the shared MugViewModel. Closing it tells subscribers through the SysPanel event, as the other
 * dialogs do.
 */
using BlankApp.Events;
using Prism.Events;
using System.Windows;
using System.Windows.Input;

namespace BlankApp.Dialog
{
    public partial class InputPanelWindow : Window
    {
        IEventAggregator eventAggregator;

        public InputPanelWindow(IEventAggregator aggregator)
        {
            InitializeComponent();
            eventAggregator = aggregator;
        }

        private void Title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void InputPanelClose_Click(object sender, RoutedEventArgs e)
        {
            eventAggregator.GetEvent<CloseDialogEvent>().Publish("SysPanel");
            this.Close();
        }
    }
}
