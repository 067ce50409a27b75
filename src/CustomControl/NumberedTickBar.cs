/*
 * Labels a tick bar with whole numbers from the Maximum side at the top down to Minimum, spaced by
 * TickFrequency and spread evenly over the height less 10. The tick lines use a transparent pen,
 * so only the numbers show.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace BlankApp.CustomControl
{
    public class NumberedTickBar : TickBar
    {
        protected override void OnRender(DrawingContext dc)
        {
            // tickNum counts the steps between labels. A range of 100 with TickFrequency 10 gives
            // 10 + 1, less 1 because it divides evenly, so 10 steps and 11 labels from 100 down to
            // 0. A range of 25 gives 3 steps with labels 30, 20, 10 and 0.
            int tickNum = (int)((this.Maximum - this.Minimum) / this.TickFrequency) + 1;
            if ((this.Maximum - this.Minimum) % this.TickFrequency == 0)
            {
                tickNum--;
            }
            // A count of 0 or less comes from Maximum equal to Minimum and from some ranges where
            // Maximum is below Minimum, and then nothing is drawn.
            if (tickNum <= 0)
            {
                return;
            }
            //获取控件的高度
            double height = (ActualHeight - 10) / tickNum;

            for (int i = 0; i <= tickNum; i++)
            {
                double y = height * i;

                //定义一个格式化的文本对象
                FormattedText ft = new FormattedText(
                    Convert.ToString(Convert.ToInt32(this.Minimum + this.TickFrequency * (tickNum - i)), 10),
                    System.Globalization.CultureInfo.GetCultureInfo("en-us"),
                    FlowDirection.LeftToRight,
                    new Typeface("微软雅黑"),
                    12,
                    Brushes.White,
                    12);
                ft.TextAlignment = TextAlignment.Center;

                //创建底边线条
                dc.DrawLine(new Pen(Brushes.Transparent, 1),
            new Point(0, y + 5.2),
            new Point(0 + 4, y + 5.2));

                //画文字
                dc.DrawText(ft, new Point(0 + 25, y - 4));

            }
        }
    }
}
