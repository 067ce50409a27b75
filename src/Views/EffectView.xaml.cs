/*
 * The EFFECT page: echo A, echo B or reverb (EffectMode), its values and phases, and its 7-band EQ with cuts, of EffectViewModel.
 */
using System.Windows.Controls;

namespace BlankApp.Views
{
    public partial class EffectView : UserControl
    {
        public EffectView()
        {
            InitializeComponent();
        }
    }
}
