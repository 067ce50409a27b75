/*
 * Makes each wheel notch move the slider by SmallChange, up for a positive Delta and down for a
 * negative one, only while the value is still inside its range.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace BlankApp.CustomControl
{
    public class CustomSlider : Slider
    {
        public CustomSlider()
        {
            this.PreviewMouseWheel += previewMouseWheel;
        }
        protected override void OnDecreaseSmall()
        {
            base.OnDecreaseSmall();
        }

        protected override void OnIncreaseSmall()
        {
            base.OnIncreaseSmall();
        }

        private void previewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            Slider slider = (Slider)sender;
            // The range checks stop stepping at either end, and a step that overshoots is clamped
            // by the slider: with Maximum 10, SmallChange 1 and Value 9.5, one notch up gives 10.
            if (e.Delta > 0 && slider.Maximum > slider.Value)
            {
                slider.Value += slider.SmallChange;
            }
            else if(e.Delta < 0 && slider.Minimum < slider.Value)
            {
                slider.Value -= slider.SmallChange;
            }
            //接收键盘输入
            e.Handled = true;
        }
    }
}
