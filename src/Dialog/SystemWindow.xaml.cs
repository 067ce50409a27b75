/*
 * Guards the panel-lock password change: the old-password box is checked as it is typed, and a
 * match enables and focuses the new-password box. State goes through the SettingViewModel taken
 * from the application container. Closing resets that state and tells subscribers through the
 * SysPanel event.
 */
using BlankApp.Common;
using BlankApp.ViewModels;
using Prism.DryIoc;
using Prism.Events;
using Prism.Ioc;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace BlankApp.Dialog
{
    /// <summary>
    /// SystemWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SystemWindow : Window
    {
        IEventAggregator eventAggregator;
        SettingViewModel settingViewModel;
        public SystemWindow(IEventAggregator aggregator)
        {
            InitializeComponent();
            eventAggregator = aggregator;
            settingViewModel = App.DefaultContainer.Resolve<SettingViewModel>();//依赖注入
        }

        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // 借助正则过滤非法字符，只允许输入数字及小数点
            Regex re = new Regex("[^0-9.]");
            // Handled is set when any character of the typed text is not a digit or a dot, so the
            // whole input is dropped.
            e.Handled = re.IsMatch(e.Text);
        }

        private void PanelClose_Click(object sender, RoutedEventArgs e)
        {
            // Resetting the flag and both fields means the next unlock must start again from an
            // empty old-password box.
            settingViewModel.IsEnabledPassword = false;
            PanelLockNewPassWord.Text = string.Empty;
            settingViewModel.PanelLockOldPassWord = string.Empty;
            eventAggregator.GetEvent<Events.CloseDialogEvent>().Publish("SysPanel");//自定义点击关闭事件

            this.Close();
        }

        private void Title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(settingViewModel.PanelLockOldPassWord))
            {
                // With a stored password of 1234, typing 12 waits, 1235 clears the box, and 1234
                // unlocks. A match at any length also unlocks.
                if (settingViewModel.PanelLockOldPassWord.Length == 4 && settingViewModel.PanelLockOldPassWord != GlobalParameter.Instance.PassWord)//用户输入困难，不可能先输入错误密码再修改正确
                {
                    settingViewModel.PanelLockOldPassWord = string.Empty;
                }
                if (settingViewModel.PanelLockOldPassWord == GlobalParameter.Instance.PassWord)
                {
                    settingViewModel.IsEnabledPassword = true;
                    PanelLockNewPassWord.Focus();
                }
            }
        }
    }
}
