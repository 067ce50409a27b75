/*
 * Stand-in for MaterialDesignThemes' Snackbar and SnackbarMessageQueue: a dark bar that shows each
 * enqueued message in turn for three seconds and is hidden while the queue is empty.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace MaterialDesignThemes.Wpf
{
    public class SnackbarMessageQueue
    {
        private static readonly TimeSpan ShowTime = TimeSpan.FromSeconds(3);
        private readonly Queue<object> messages = new Queue<object>();
        private readonly DispatcherTimer timer;
        internal Snackbar Snackbar;

        public SnackbarMessageQueue()
        {
            timer = new DispatcherTimer { Interval = ShowTime };
            timer.Tick += (s, e) => ShowNext();
        }

        /// <summary>
        /// MaterialDesignThemes' queue may be fed from any thread. This stub shows the message on
        /// the calling thread, so Enqueue belongs on the UI thread.
        /// </summary>
        public void Enqueue(object content)
        {
            messages.Enqueue(content);
            if (!timer.IsEnabled)
            {
                ShowNext();
            }
        }

        private void ShowNext()
        {
            if (messages.Count == 0 || Snackbar == null)
            {
                timer.Stop();
                Snackbar?.Show(null);
                return;
            }
            Snackbar.Show(messages.Dequeue());
            timer.Start();
        }
    }

    public class Snackbar : Border
    {
        public static readonly DependencyProperty MessageQueueProperty =
            DependencyProperty.Register(nameof(MessageQueue), typeof(SnackbarMessageQueue), typeof(Snackbar),
                new PropertyMetadata(null, (d, e) => ((SnackbarMessageQueue)e.NewValue).Snackbar = (Snackbar)d));

        private readonly TextBlock text = new TextBlock { Foreground = Brushes.White, TextWrapping = TextWrapping.Wrap };

        public SnackbarMessageQueue MessageQueue
        {
            get => (SnackbarMessageQueue)GetValue(MessageQueueProperty);
            set => SetValue(MessageQueueProperty, value);
        }

        public Snackbar()
        {
            Background = new SolidColorBrush(Color.FromRgb(0x32, 0x32, 0x32));
            Padding = new Thickness(16, 8, 16, 8);
            VerticalAlignment = VerticalAlignment.Bottom;
            HorizontalAlignment = HorizontalAlignment.Center;
            Visibility = Visibility.Collapsed;
            Child = text;
        }

        internal void Show(object message)
        {
            text.Text = message?.ToString();
            Visibility = message == null ? Visibility.Collapsed : Visibility.Visible;
        }
    }
}
