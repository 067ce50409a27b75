/*
 * The MIC page: microphone A/B with its link, 20-band EQ, cuts, input gain, howling suppression, noise gate and limiter of MicViewModel.
 */
using System.Windows.Controls;

namespace BlankApp.Views
{
    public partial class MICView : UserControl
    {
        public MICView()
        {
            InitializeComponent();
        }
    }
}
