/*
 * The dynamic EQ of DSEEViewModel: three bands, each with its dynamics, and the six level meters.
 */
using System.Windows.Controls;

namespace BlankApp.Views
{
    public partial class DSEEView : UserControl
    {
        public DSEEView()
        {
            InitializeComponent();
        }
    }
}
