/*
 * Draws a fixed gain scale from 12 down to -24 in place of the tick bar's own ticks, with a label
 * and a short line on every second position.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace BlankApp.CustomControl
{
    public class GainTickBar : TickBar
    {
        protected override void OnRender(DrawingContext dc)
        {
            //获取控件的高度
            double height = (ActualHeight - 10) / 12;
            // num falls by 3 together with i, so it always equals the value being placed. Only
            // multiples of 6 (12, 6, 0 and so on down to -24) get a line and text; the positions
            // in between are left blank.
            int num = 12;
            int j = 0;
            for (int i = num; i >= -24; i -= 3)
            {

                // Thirteen positions share the height less 10. With ActualHeight 250 each step is
                // 20, so the 0 label (j = 4) sits at y 80, with its line at y 85.2 from x 38 to
                // 43.
                double y = height * j;

                //定义一个格式化的文本对象
                FormattedText ft = new FormattedText(
                    i.ToString(),
                    System.Globalization.CultureInfo.GetCultureInfo("en-us"),
                    FlowDirection.LeftToRight,
                    new Typeface("微软雅黑"),
                    10,
                    Brushes.White,
                    96);
                ft.TextAlignment = TextAlignment.Center;
                if (num % 6 == 0)
                {
                    //创建底边线条
                    dc.DrawLine(new Pen(Brushes.White, 0.5),
                new Point(38, y + 5.2),
                new Point(43, y + 5.2));

                    //画文字
                    dc.DrawText(ft, new Point(20, y - 3));
                }

                num -= 3;
                j += 1;

            }
        }

    }

}
