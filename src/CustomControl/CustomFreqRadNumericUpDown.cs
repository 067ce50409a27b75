/*
 * Steps a frequency value through the fixed ValuesTab.FreqTable list instead of using a free
 * increment. The mouse wheel, the Up and Down keys and the IncreaseCommand and DecreaseCommand
 * buttons all work the same way: they pass the current value and the table to
 * GlobalParameter.Instance.FindClosestIndex, then set Value to the neighbouring entry divided by
 * 10, so table entries are kept in tenths of the shown value. Every path reads Value.Value, so the
 * control must already hold a value before any step; keys pressed on an empty box pass through.
 * After a step the event is marked handled, and focus is cleared and then returned to this control.
 */
using BlankApp.Common;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace BlankApp.CustomControl
{
    public class CustomFreqRadNumericUpDown : RadNumericUpDown
    {
        #region 依赖项属性(DependencyProperty)


        #region 按钮命令(Command)

        /// <summary>
        /// Points the default style key at this type, so the control looks up its own template in
        /// the theme resources instead of the base RadNumericUpDown one.
        /// </summary>
        static CustomFreqRadNumericUpDown()
        {
            //定义一下要使用的样式的key：当前类型本身
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(CustomFreqRadNumericUpDown), new FrameworkPropertyMetadata(typeof(CustomFreqRadNumericUpDown)));
        }

        public CustomFreqRadNumericUpDown()
        {
            // Preview events run before the base control reacts, and marking them handled keeps
            // the base control's own wheel and arrow-key stepping from also changing Value.
            this.PreviewMouseWheel += previewMouseWheel;
            this.PreviewKeyDown += CustomFreqRadNumericUpDown_KeyDown;
            // Routes CustomCommands.IncreaseCommand and DecreaseCommand, when raised inside this
            // control, to the table-stepping handlers below.
            this.CommandBindings.Add(new CommandBinding(CustomCommands.IncreaseCommand, IncreaseCommand_Executed));
            this.CommandBindings.Add(new CommandBinding(CustomCommands.DecreaseCommand, DecreaseCommand_Executed));
        }

        private void DecreaseCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            RadNumericUpDown numUpDown = (RadNumericUpDown)sender;
            // Example: with a table of {200, 250, 315}, if FindClosestIndex returns 1 the value
            // becomes 200 / 10 = 20.0.
            int index = GlobalParameter.Instance.FindClosestIndex((float)(numUpDown.Value.Value), ValuesTab.FreqTable);

            if (index > 0)
            {
                numUpDown.Value = ValuesTab.FreqTable[index - 1] / 10d;
                
            }
            else if (index == 0)
            {
                // At the first entry the value is set again to that entry, so a press at the
                // bottom holds it at FreqTable[0] / 10.
                numUpDown.Value = ValuesTab.FreqTable.First() / 10d;
            }
            // Focus is dropped and then taken back by this control, and the command is marked
            // handled so it does not route further up the tree.
            Keyboard.ClearFocus();
            e.Handled = true;
            this.Focus();
        }

        private void IncreaseCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            RadNumericUpDown numUpDown = (RadNumericUpDown)sender;
            int index = GlobalParameter.Instance.FindClosestIndex((float)(numUpDown.Value.Value), ValuesTab.FreqTable);

            // Steps up only while a next entry exists; at the last index no branch runs and the
            // value stays as it is.
            if (ValuesTab.FreqTable.Length > index+1)
            {
                numUpDown.Value = ValuesTab.FreqTable[index + 1] / 10d;
               
            }
            else if (ValuesTab.FreqTable.Length < index)
            {
                numUpDown.Value = ValuesTab.FreqTable.Last() / 10d;
            }
            Keyboard.ClearFocus();
            e.Handled = true;
            this.Focus();
        }

        #endregion

        #endregion

        private void CustomFreqRadNumericUpDown_KeyDown(object sender, KeyEventArgs e)
        {
            RadNumericUpDown numUpDown = (RadNumericUpDown)sender;
            // A cleared box has no value to step from; its keys reach the base control as usual.
            if (numUpDown.Value == null) return;
            int index = GlobalParameter.Instance.FindClosestIndex((float)(numUpDown.Value.Value), ValuesTab.FreqTable);

           
            // Up moves one entry higher and Down one entry lower. Other keys, and Up at the last
            // index, match no branch, stay unhandled and reach the base control as usual.
            if (e.Key == System.Windows.Input.Key.Up && ValuesTab.FreqTable.Length > index + 1)
            {
                numUpDown.Value = ValuesTab.FreqTable[index + 1] / 10d;
                //获取键盘消除对控件的焦点
                Keyboard.ClearFocus();
                //接收键盘输入
                e.Handled = true;
                //获取控件的焦点
                this.Focus();
            }
            else if (e.Key == System.Windows.Input.Key.Down && 0 < index)
            {
                numUpDown.Value = ValuesTab.FreqTable[index - 1] / 10d;
                //获取键盘消除对控件的焦点
                Keyboard.ClearFocus();
                //接收键盘输入
                e.Handled = true;
                //获取控件的焦点
                this.Focus();
            }

            else if (e.Key == System.Windows.Input.Key.Up && ValuesTab.FreqTable.Length < index)
            {
                numUpDown.Value = ValuesTab.FreqTable.Last() / 10d;
                //获取键盘消除对控件的焦点
                Keyboard.ClearFocus();
                //接收键盘输入
                e.Handled = true;
                //获取控件的焦点
                this.Focus();
            }

            else if (e.Key == System.Windows.Input.Key.Down && index == 0)
            {
                // Down at the first entry holds the value at FreqTable[0] / 10 and still swallows
                // the key.
                numUpDown.Value = ValuesTab.FreqTable.First() / 10d;
                //获取键盘消除对控件的焦点
                Keyboard.ClearFocus();
                //接收键盘输入
                e.Handled = true;
                //获取控件的焦点
                this.Focus();
            }

        }
        #region 鼠标滚轮调整值
        private void previewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            RadNumericUpDown numUpDown = (RadNumericUpDown)sender;
            int index = GlobalParameter.Instance.FindClosestIndex((float)(numUpDown.Value.Value), ValuesTab.FreqTable);
            // A positive Delta (wheel rolled away from the user) steps up and a negative one steps
            // down. Unlike keys, the wheel event is always marked handled, so neither the base
            // control nor an enclosing scroll viewer also acts on it.
            if (e.Delta > 0 && ValuesTab.FreqTable.Length > index + 1)
            {
                numUpDown.Value = ValuesTab.FreqTable[index + 1] / 10d;
            }
            else if (e.Delta < 0 && 0 < index)
            {
                numUpDown.Value = ValuesTab.FreqTable[index - 1] / 10d;
            }
            else if (e.Delta > 0 && ValuesTab.FreqTable.Length < index)
            {
                numUpDown.Value = ValuesTab.FreqTable.Last() / 10d;
            }
            else if (e.Delta < 0 && index == 0)
            {
                numUpDown.Value = ValuesTab.FreqTable.First() / 10d;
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
