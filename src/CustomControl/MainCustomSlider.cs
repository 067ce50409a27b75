/*
 * Tints the slider's foreground with a bottom-to-top green, pale yellow and red gradient whose
 * stops follow the current value, and makes each wheel notch move it by SmallChange. OnInitialized
 * paints the first brush for the starting value, and OnValueChanged repaints on every change after
 * that. Both use the same stop arithmetic, so the two must be changed together.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace BlankApp.CustomControl
{
    public class MainCustomSlider : Slider
    {
        private GradientStop gradientStop;

        public MainCustomSlider()
        {
            this.PreviewMouseWheel += previewMouseWheel;
            this.gradientStop = new GradientStop();
        }

        private void previewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            Slider slider = (Slider)sender;
            // Steps only while inside the range, the slider clamps any overshoot, and the event is
            // always handled so outer scrolling does not also react.
            if (e.Delta > 0 && slider.Maximum > slider.Value)
            {
                slider.Value += slider.SmallChange;
            }
            else if (e.Delta < 0 && slider.Minimum < slider.Value)
            {
                slider.Value -= slider.SmallChange;
            }
            //接收键盘输入
            e.Handled = true;
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);


            // With Minimum 0, Maximum 100 and Value 50 the fraction is 0.5, which puts pale yellow
            // at offset 1 (the top) and red at 1.5, off the brush, so the track runs green to
            // yellow. At Value 100 yellow sits halfway and red at the top.
            double point1 = 2 - (this.Value - this.Minimum) / (this.Maximum - this.Minimum);
            double point2 = 1.5 - (this.Value - this.Minimum) / (this.Maximum - this.Minimum);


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
            LinearGradientBrush linearGradientBrush = new LinearGradientBrush(gradientStopCollection, new System.Windows.Point(0, 1), new System.Windows.Point(0, 0));
            this.Foreground = linearGradientBrush;
        }

        protected override void OnValueChanged(double oldValue, double newValue)
        {
            base.OnValueChanged(oldValue, newValue);

            // Same offsets as in OnInitialized, computed from the new value; Maximum must differ
            // from Minimum for them to be finite.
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
            LinearGradientBrush linearGradientBrush = new LinearGradientBrush(gradientStopCollection, new System.Windows.Point(0, 1), new System.Windows.Point(0, 0));
            this.Foreground = linearGradientBrush;
        }
    }
}
