/*
 * The content of the main window's progress dialog: what is being done, and how far it has got
 * (0 to 100).
 */
using System.Windows.Controls;

namespace BlankApp.Views
{
    public partial class ProgressView : UserControl
    {
        public ProgressView(string context)
        {
            InitializeComponent();
            Context.Text = context;
        }
    }
}
