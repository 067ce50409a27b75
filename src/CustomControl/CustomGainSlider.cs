/*
 * Makes the mouse wheel move the slider between neighbouring entries of ValuesTab.EQ_GainTab
 * instead of by its own step, so gains set by the wheel always land on a table value.
 */
using BlankApp.Common;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;

namespace BlankApp.CustomControl
{
    public class CustomGainSlider : Slider
    {
        public CustomGainSlider()
        {
            this.PreviewMouseWheel += previewMouseWheel;
        }

        private void previewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            Slider slider = (Slider)sender;
            // The current value is matched to a table position. A positive Delta takes the next
            // entry and a negative one the previous. At the last entry nothing changes, and at the
            // first entry a downward roll holds the value at EQ_GainTab[0].
            int index = GlobalParameter.Instance.FindClosestIndex(slider.Value, ValuesTab.EQ_GainTab);
            if (e.Delta > 0 && ValuesTab.EQ_GainTab.Length > index + 1)
            {
                slider.Value = ValuesTab.EQ_GainTab[index + 1];
            }
            else if (e.Delta < 0 && 0 < index)
            {
                slider.Value = ValuesTab.EQ_GainTab[index - 1];
            }
            else if (e.Delta > 0 && ValuesTab.EQ_GainTab.Length < index)
            {
                slider.Value = ValuesTab.EQ_GainTab.Last();
            }
            else if (e.Delta < 0 && index == 0)
            {
                slider.Value = ValuesTab.EQ_GainTab.First();
            }
            //接收键盘输入
            e.Handled = true;
        }
    }
}
