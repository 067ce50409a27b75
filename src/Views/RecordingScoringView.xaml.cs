/*
 * The recording/scoring page: the mix, left and right mute and the 3-band EQ with cuts of RecordingScoringViewModel.
 */
using System.Windows.Controls;

namespace BlankApp.Views
{
    public partial class RecordingScoringView : UserControl
    {
        public RecordingScoringView()
        {
            InitializeComponent();
        }
    }
}
