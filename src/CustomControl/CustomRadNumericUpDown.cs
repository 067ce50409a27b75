/*
 * Steps a number box through the caller-supplied Values array, by wheel or by the IncreaseCommand
 * and DecreaseCommand buttons, instead of by a fixed increment. Each path passes the current value
 * and the array to GlobalParameter.Instance.FindClosestIndex and sets Value to the neighbouring
 * entry directly, with no scaling. Values must be assigned and non-empty, and the control must
 * hold a value, before any step, because every handler reads both. Arrow keys are not intercepted
 * here.
 */
using BlankApp.Common;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace BlankApp.CustomControl
{
    public class CustomRadNumericUpDown : RadNumericUpDown
    {
        #region 依赖项属性(DependencyProperty)
        /// <summary>
        /// Allowed values in stepping order. It defaults to null, and any step taken while it is
        /// null throws on the array access.
        /// </summary>
        public double[] Values
        {
            get { return (double[])GetValue(ValuesProperty); }
            set { SetValue(ValuesProperty, value); }
        }
        //静态只读
        public static readonly DependencyProperty ValuesProperty =
            DependencyProperty.Register("Values", typeof(double[]), typeof(CustomRadNumericUpDown), new PropertyMetadata(null));
        #endregion

        #region 按钮命令(Command)

        /// <summary>
        /// Points the default style key at this type, so its own template is looked up.
        /// </summary>
        static CustomRadNumericUpDown()
        {
            //定义一下要使用的样式的key：当前类型本身
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(CustomRadNumericUpDown), new FrameworkPropertyMetadata(typeof(CustomRadNumericUpDown)));
        }

        public CustomRadNumericUpDown()
        {
            this.PreviewMouseWheel += previewMouseWheel;
            this.CommandBindings.Add(new CommandBinding(CustomCommands.IncreaseCommand, IncreaseCommand_Executed));
            this.CommandBindings.Add(new CommandBinding(CustomCommands.DecreaseCommand, DecreaseCommand_Executed));
        }

        private void DecreaseCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            RadNumericUpDown numUpDown = (RadNumericUpDown)sender;
            double[] values =Values;
            // Example: Values {0.5, 1, 2, 4} with the current value at index 2 gives 1 on decrease
            // and 4 on increase.
            int index = GlobalParameter.Instance.FindClosestIndex((double)numUpDown.Value.Value, values);

            // Any index below 1 holds the value at the first entry, so repeated presses at the
            // bottom keep it there.
            if (index >= 1)
            {
                numUpDown.Value = values[index - 1];
            }
            else
            {
                numUpDown.Value = values.First();
            }
            Keyboard.ClearFocus();
            e.Handled = true;
            this.Focus();
        }

        private void IncreaseCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            RadNumericUpDown numUpDown = (RadNumericUpDown)sender;
            double[] values = Values;
            int index = GlobalParameter.Instance.FindClosestIndex((double)numUpDown.Value.Value, values);

            // Steps up only while a higher entry exists; at the last index no branch runs and the
            // value is left unchanged.
            if (values.Length > index + 1)
            {
                numUpDown.Value = values[index + 1];
            }
            else if (values.Length < index)
            {
                numUpDown.Value = values.Last();
            }
            // Focus leaves whatever part held it and returns to this control, and the handled flag
            // stops the command from routing to outer bindings.
            Keyboard.ClearFocus();
            e.Handled = true;
            this.Focus();
        }

        #endregion

        #region 鼠标滚轮调整值
        private void previewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            RadNumericUpDown numUpDown = (RadNumericUpDown)sender;
            double[] values = Values;
            // The explicit cast of the nullable Value throws when it is empty, so the box needs a
            // value before it is wheeled.
            int index = GlobalParameter.Instance.FindClosestIndex((double)numUpDown.Value, values);
            // A positive Delta steps to the next entry and a negative one to the previous, with
            // the first entry as the floor; the event is marked handled in every case.
            if (e.Delta > 0 && values.Length > index + 1)
            {
                numUpDown.Value = values[index + 1];
            }
            else if (e.Delta < 0 && 0 < index)
            {
                numUpDown.Value = values[index - 1];
            }
            else if (e.Delta > 0 && values.Length < index)
            {
                numUpDown.Value = values.Last();
            }
            else if (e.Delta < 0 && index == 0)
            {
                numUpDown.Value = values.First();
            }

            //获取键盘消除对控件的焦点
            Keyboard.ClearFocus();
            //接收键盘输入
            e.Handled = true;
            //获取控件的焦点
            this.Focus();
        }
        #endregion
    }
}
