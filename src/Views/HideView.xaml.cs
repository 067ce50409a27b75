/*
 * The hidden page: the 5-band EQ of the hidden music, MIC A and MIC B channels, the hidden device modes and the HintMode preset files of HideViewModel.
 */
using System.Windows.Controls;

namespace BlankApp.Views
{
    public partial class HideView : UserControl
    {
        public HideView()
        {
            InitializeComponent();
        }
    }
}
