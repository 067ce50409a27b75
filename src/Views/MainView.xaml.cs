/*
 * The output page (MAIN, SUB, C/S): the channel tabs, mix, mute, delay, limiter, modes, meters and 10-band EQ with cuts of MainViewModel.
 */
using System.Windows.Controls;

namespace BlankApp.Views
{
    public partial class MainView : UserControl
    {
        public MainView()
        {
            InitializeComponent();
        }
    }
}
