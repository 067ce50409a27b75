/*
 * Draws a fixed scale of 18, 12, 6, 0, -6 and -12 from top to bottom, each with a short line left
 * of the bar, without using the tick bar's own Minimum, Maximum or TickFrequency.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace BlankApp.CustomControl
{
    public class MainNumberedTickBar : TickBar
    {
        protected override void OnRender(DrawingContext dc)
        {
            //获取控件的高度
            double height = (ActualHeight - (ActualHeight * 4 / 34)) / 5;

            for (int i = 0; i <= 5; i++)
            {

                double y = height * i;

                //定义一个格式化的文本对象
                FormattedText ft = new FormattedText(
                    Convert.ToString(18 - 6 * i, 10),
                    System.Globalization.CultureInfo.GetCultureInfo("en-us"),
                    FlowDirection.LeftToRight,
                    new Typeface("微软雅黑"),
                    12,
                    Brushes.White,
                    12);
                ft.TextAlignment = TextAlignment.Center;

                //创建底边线条
                dc.DrawLine(new Pen(Brushes.White, 1),
            new Point(-8, y + 8),
            new Point(-4, y + 8));

                //画文字
                dc.DrawText(ft, new Point(25, y));

            }
        }
    }
}
