/*
 * Shows a borderless, screen-centred status window with one text block. It is moved by dragging
 * its title strip and closed by its X button without notifying anything else.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace BlankApp.Dialog
{
    /// <summary>
    /// UpdataView.xaml 的交互逻辑
    /// </summary>
    public partial class UpdataView : Window
    {
        public UpdataView()
        {
            InitializeComponent();
        }

        private void Title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
        /// <summary>
        /// 文本框 屏蔽Ctrl+A全选事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only plain Ctrl+A is swallowed, since Equals needs Control alone.
            if (Keyboard.Modifiers.Equals(ModifierKeys.Control) && e.Key.Equals(Key.A))
            {
                e.Handled = true;
            }
        }
        private void InputPanelClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
