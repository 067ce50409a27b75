/*
 * Draws a fixed 0 to 100 scale in steps of 10 from top to bottom, without using the tick bar's own
 * range. Every position gets a short line, and multiples of 20 get a longer line and a label.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace BlankApp.CustomControl
{
    public class RouteTickBar : TickBar
    {
        protected override void OnRender(DrawingContext dc)
        {
            //获取控件的高度
            double height = (ActualHeight - 10) / 10;
            int num = 100;
            int j = 0;
            // num drops by 10 together with i, so it always matches the value at position j;
            // eleven positions share the height less 10.
            for (int i = num; i >= 0; i -= 10)
            {
                
                double y = height * j;

                //定义一个格式化的文本对象
                FormattedText ft = new FormattedText(
                    i.ToString(),
                    System.Globalization.CultureInfo.GetCultureInfo("en-us"),
                    FlowDirection.LeftToRight,
                    new Typeface("微软雅黑"),
                    10,
                    Brushes.White,
                    10);
                ft.TextAlignment = TextAlignment.Center;

                // With ActualHeight 210 each step is 20, so 60 (j = 4) sits at y 80, with a line
                // from x -3 to 2 at y 85.2 and its label at (40, 78). Positions such as 50 get
                // only the shorter line from x -3 to 0.
                if (i%20==0)
                {
                    //创建底边线条
                    dc.DrawLine(new Pen(Brushes.White, 1),
                new Point(-3, y + 5.2),
                new Point(2, y + 5.2));

                    //画文字
                    dc.DrawText(ft, new Point(40, y - 2));
                }
                else
                {
                    //创建底边线条
                    dc.DrawLine(new Pen(Brushes.White, 1),
                new Point(-3, y + 5.2),
                new Point(0, y + 5.2));
                }
                num -= 10;
                j += 1;

            }
        }
    }
}
