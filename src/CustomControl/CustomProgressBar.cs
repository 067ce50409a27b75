/*
 * Re-tints the progress bar's foreground on every value change with a horizontal green, pale
 * yellow and red gradient, whose yellow and red stops slide toward the start as the value rises.
 */
using System.Windows.Controls;
using System.Windows.Media;

namespace BlankApp.CustomControl
{
    public class CustomProgressBar : ProgressBar
    {
        private GradientStop gradientStop;

        public CustomProgressBar()
        {
            this.gradientStop = new GradientStop();
        }
        protected override void OnValueChanged(double oldValue, double newValue)
        {
            base.OnValueChanged(oldValue, newValue);

            // With f = (value - Minimum) / (Maximum - Minimum), the stops sit at 1.5 - f and 2 -
            // f. At f = 0 they are at 1.5 and 2, outside the brush's 0 to 1 range, so the visible
            // part stays near green; at f = 1 they are at 0.5 and 1, so the far end is full red.
            // Maximum must differ from Minimum for these offsets to be finite.
            double point1 = 2 - (newValue - this.Minimum) / (this.Maximum - this.Minimum);
            double point2 = 1.5 - (newValue - this.Minimum) / (this.Maximum - this.Minimum);


            //得到颜色
            Color color1 = Color.FromRgb(106, 242, 150);
            Color color2 = Color.FromRgb(251, 255, 195);
            Color color3 = Color.FromRgb(225, 38, 38);
            //构建渐变的颜色集合
            GradientStopCollection gradientStopCollection = new GradientStopCollection();
            gradientStopCollection.Add(new GradientStop(color1, 0));
            gradientStopCollection.Add(new GradientStop(color2, point2));
            gradientStopCollection.Add(new GradientStop(color3, point1));
            //得到线性渐变画刷
            LinearGradientBrush linearGradientBrush = new LinearGradientBrush(gradientStopCollection, 0);
            this.Foreground = linearGradientBrush;
        }
    }
}
