/*
 * The Aux page: the spectrum on its own chart (SettingViewModel.EQParam, an EQ without bands) and the music-to-main high-pass filter.
 */
using System.Windows.Controls;

namespace BlankApp.Views
{
    public partial class AuxView : UserControl
    {
        public AuxView()
        {
            InitializeComponent();
        }
    }
}
