/*
 * The MUSIC page: the music input EQ of MugViewModel, with the dynamic EQ (DSEEView) on a second tab.
 */
using System.Windows.Controls;

namespace BlankApp.Views
{
    public partial class MusicView : UserControl
    {
        public MusicView()
        {
            InitializeComponent();
        }
    }
}
