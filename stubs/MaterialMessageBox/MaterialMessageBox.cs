/*
 * Stand-in for BespokeFusion's MaterialMessageBox: a small modal window with the message, under
 * the given title, and an OK button (with Cancel for ShowWithCancel). It returns the button
 * pressed; closing the window counts as Cancel. A call from another thread is shown on the UI
 * thread. isRTL lays the text out right to left.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BespokeFusion
{
    public static class MaterialMessageBox
    {
        public static MessageBoxResult Show(string message, string title, bool isRTL = false)
        {
            return ShowBox(message, title, isRTL, Brushes.Black, false);
        }

        public static MessageBoxResult ShowError(string errorMessage, string errorTitle, bool isRTL = false)
        {
            return ShowBox(errorMessage, errorTitle, isRTL, Brushes.DarkRed, false);
        }

        public static MessageBoxResult ShowWithCancel(string message, string title, bool isRTL = false)
        {
            return ShowBox(message, title, isRTL, Brushes.Black, true);
        }

        private static MessageBoxResult ShowBox(string message, string title, bool isRTL, Brush foreground, bool withCancel)
        {
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                return Application.Current.Dispatcher.Invoke(() => ShowBox(message, title, isRTL, foreground, withCancel));
            }
            MessageBoxResult result = MessageBoxResult.Cancel;
            // This plain WPF window carries no Material Design styling, unlike BespokeFusion's
            // MaterialMessageBox, which shows its own themed message window.
            Window window = new Window
            {
                Title = title,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                FlowDirection = isRTL ? FlowDirection.RightToLeft : FlowDirection.LeftToRight,
                MinWidth = 300,
            };
            if (Application.Current.MainWindow != null && Application.Current.MainWindow.IsVisible)
            {
                window.Owner = Application.Current.MainWindow;
            }
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            Button ok = new Button { Content = "OK", MinWidth = 80, Margin = new Thickness(8), IsDefault = true };
            ok.Click += (s, e) => { result = MessageBoxResult.OK; window.Close(); };
            buttons.Children.Add(ok);
            if (withCancel)
            {
                Button cancel = new Button { Content = "Cancel", MinWidth = 80, Margin = new Thickness(8), IsCancel = true };
                cancel.Click += (s, e) => window.Close();
                buttons.Children.Add(cancel);
            }
            StackPanel panel = new StackPanel { Margin = new Thickness(16) };
            panel.Children.Add(new TextBlock { Text = message, Foreground = foreground, TextWrapping = TextWrapping.Wrap, MaxWidth = 480, Margin = new Thickness(8) });
            panel.Children.Add(buttons);
            window.Content = panel;
            window.ShowDialog();
            return result;
        }
    }
}
