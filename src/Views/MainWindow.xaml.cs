/*
 * Drives the main window through connecting to the device and tracking progress. It tries USB
 * first, then each serial port in turn, then the network, and shows the result in a status icon, a
 * status text and a progress dialog. TryToConnect hooks this window's handlers onto whatever
 * object CommunicationFactory.communication currently holds. When an attempt fails,
 * Communication_TimeOutEventHandler unhooks them and starts the next link type. While a dialog is
 * open, a threading timer polls GlobalParameter every 50 ms and turns the collected channel data
 * into a percentage, with GlobalParameter flags choosing the formula. DataHandler finish events
 * close the dialog, mark the window connected and can raise a password overlay.
 */
using BespokeFusion;
using BlankApp.Common;
using BlankApp.Dialog;
using BlankApp.Enums;
using BlankApp.Events;
using BlankApp.Link;
using BlankApp.Properties;
using BlankApp.ViewModels;
using Prism.Events;
using Prism.Ioc;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;


namespace BlankApp.Views
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Edge or corner being dragged by a resize thumb; Window_MouseDown picks the value and
        /// Window_MouseMove reads it.
        /// </summary>
        public enum ResizeDirection
        {
            Left,
            Right,
            Top,
            Bottom,
            TopLeft,
            TopRight,
            BottomLeft,
            BottomRight
        }

        /// <summary>
        /// Set in Window_MouseDown and kept until the next press on a recognised thumb, so a press
        /// on any other thumb reuses the previous direction.
        /// </summary>
        private ResizeDirection resizeDirection;
        /// <summary>
        /// Mouse position relative to the window when the resize press began; each move measures
        /// its offset from this point, not from the previous move.
        /// </summary>
        private System.Windows.Point mouseStartPoint;
        /// <summary>
        /// Size and position captured at the start of a resize, so every move computes from a fixed
        /// origin and the error does not build up.
        /// </summary>
        private double originalWidth, originalHeight;
        private double originalLeft, originalTop;
        /// <summary>
        /// True only between a resize press and the matching mouse-up; Window_MouseMove does
        /// nothing while it is false.
        /// </summary>
        private bool isResizing;
        /// <summary>
        /// Created disabled; Change(0, 50) starts it at once with a 50 ms period and Change(-1, -1)
        /// stops it again. Its callback runs on a thread-pool thread.
        /// </summary>
        private Timer ProgressTimer;
        /// <summary>
        /// Set only by DataHandler_FinishInitEvent and cleared on disconnect or online timeout; it
        /// picks the status text on a language change and the first branch in
        /// ProgressTimerCallback.
        /// </summary>
        private bool IsConnected = false;
        private double newWidth;

        /// <summary>
        /// Resolved from the application container; FinishDownLoadPCDataToDevice uses it to push
        /// the hidden PC data.
        /// </summary>
        public HideViewModel HideModel { get; }
        /// <summary>
        /// Serial ports still to be tried; CreateSerialPortCommunication removes each port as it
        /// tries it, so the list empties as the fallback moves forward.
        /// </summary>
        public List<string> PortNames { get; private set; }

        /// <summary>
        /// 窗口宽高的比例为 2：1，按需求可自行调整
        /// </summary>
        private double _aspectRatio = 2.0;
        private double _lastWidth = 1100; // 初始宽度
        private double _lastHeight = 550; // 初始高度

        /// <summary>
        /// 最小拽动改变量（应对卡顿）
        /// </summary>
        private const double MinChange = 5;
        /// <summary>
        /// Wires the window controls, the language and progress subscriptions, and the initial
        /// offline status, then loads the manual in the current language. No connection starts
        /// here; Window_Loaded starts it.
        /// </summary>
        public MainWindow(IEventAggregator aggregator)
        {
            InitializeComponent();
            WindowHelper.RepairWindowBehavior(this);
            // Matches the 2:1 ratio that the thumb resize keeps.
            Width = 1100; Height = 550;
            btnMin.Click += (s, e) => { this.WindowState = WindowState.Minimized; };
            btnMax.Click += (s, e) =>
            {
                if (this.WindowState == WindowState.Maximized)
                {
                    this.WindowState = WindowState.Normal;
                }
                else
                {
                    this.WindowState = WindowState.Maximized;
                }
            };
            // Ends the whole process rather than only closing the window, so any communication
            // threads stop too.
            btnClose.Click += (s, e) => { Environment.Exit(0); };
            HideModel = App.DefaultContainer.Resolve<HideViewModel>();
            // On a change of the Lang setting, the status text is rewritten in the new language
            // and the manual is reloaded. A Lang of 0 picks the Chinese text and PDF; any other
            // value picks English.
            Settings.Default.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "Lang")
                {
                    if (IsConnected)
                    {
                        if (NLogConfig.Lang == 0)
                        {
                            ConnectText1.Text = "已连接";
                        }
                        else
                        {
                            ConnectText1.Text = "Online";
                            Uri pdfUri5 = new Uri("/VX9_V1.1.2_数字处理器;component/Doc/VX9_EN.pdf", UriKind.Relative);
                            pdfViewer.DocumentSource = new Telerik.Windows.Documents.Fixed.PdfDocumentSource(pdfUri5);
                        }
                    }
                    else
                    {
                        ConnectText1.Text = NLogConfig.Lang == 0 ? "未连接" : "Off line";
                    }
                    // Runs on every language change whatever the connection state, so the manual
                    // always ends up matching the language.
                    if (NLogConfig.Lang == 0)
                    {
                        Uri pdfUri = new Uri("/VX9_V1.1.2_数字处理器;component/Doc/VX9_ZN.pdf", UriKind.Relative);
                        pdfViewer.DocumentSource = new Telerik.Windows.Documents.Fixed.PdfDocumentSource(pdfUri);
                    }
                    else
                    {
                        Uri pdfUri1 = new Uri("/VX9_V1.1.2_数字处理器;component/Doc/VX9_EN.pdf", UriKind.Relative);
                        pdfViewer.DocumentSource = new Telerik.Windows.Documents.Fixed.PdfDocumentSource(pdfUri1);
                    }
                }
            };
            // Static events on DataHandler: FinishInitEvent means the first data exchange after
            // connecting is done, and LoadFinishEvent means a load has finished.
            DataHandler.FinishInitEvent += DataHandler_FinishInitEvent;
            DataHandler.LoadFinishEvent += DataHandler_LoadFinishEvent;
            // A loading request opens the progress dialog and starts polling. The timer is
            // assigned only further down, so the null check covers an event that arrives before it
            // exists.
            aggregator.GetEvent<LoadingEvent>().Subscribe((arg) =>
            {
                string context = NLogConfig.Lang == 0 ? "正在调用数据中，请稍等..." : "Fetching data, please wait...";

                if (ProgressTimer != null)
                {
                    ProgressTimer.Change(0, 50);
                }
                DialogHost.IsOpen = true;
                DialogHost.DialogContent = new ProgressView(context);
            });
            // IsShow true opens the download dialog and starts polling; false closes it, shows the
            // event's message in the snackbar and stops the timer.
            aggregator.GetEvent<UpdataDeviceEvent>().Subscribe((arg) =>
            {
                if (arg.IsShow)
                {
                    string context = NLogConfig.Lang == 0 ? "正在下载数据中，请稍等..." : "Downloading data, please wait...";

                    if (ProgressTimer != null)
                    {
                        ProgressTimer.Change(0, 50);
                    }
                    DialogHost.IsOpen = true;
                    DialogHost.DialogContent = new ProgressView(context);
                }
                else
                {
                    string msg = arg.Message;
                    DialogHost.IsOpen = false;
                    Snackbar.MessageQueue.Enqueue(msg);
                    if (ProgressTimer != null)
                    {
                        ProgressTimer.Change(-1, -1);                        
                    }
                }
            });
            // Dues -1 and period -1 mean the timer is created without running; the handlers above
            // start it with Change.
            ProgressTimer = new Timer(ProgressTimerCallback, null, -1, -1);
            ConnectText.Source = new BitmapImage(new Uri("../Image/DisConnect.png", UriKind.Relative));
            ConnectText1.Text = NLogConfig.Lang == 0 ? "未连接" : "Off line";
            ConnectText1.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#5C5D60"));
            // Dragging the Border area with the left button moves the whole window.
            Border.MouseMove += (s, e) =>
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    DragMove();
                }
            };
            // Picks the initial manual by the same Lang rule that the language-change handler
            // uses.
            if (NLogConfig.Lang == 0)
            {
                Uri pdfUri = new Uri("/VX9_V1.1.2_数字处理器;component/Doc/VX9_ZN.pdf", UriKind.Relative);
                pdfViewer.DocumentSource = new Telerik.Windows.Documents.Fixed.PdfDocumentSource(pdfUri);
            }
            else
            {
                Uri pdfUri = new Uri("/VX9_V1.1.2_数字处理器;component/Doc/VX9_EN.pdf", UriKind.Relative);
                pdfViewer.DocumentSource = new Telerik.Windows.Documents.Fixed.PdfDocumentSource(pdfUri);
            }
        }

        /// <summary>
        /// Runs on every render size change, including maximize and restore, so the button icon
        /// always shows the action that a click would perform.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {            
            base.OnRenderSizeChanged(sizeInfo);
            if(WindowState == WindowState.Maximized)
            {
                btnMaxPackIcon.Kind = MaterialDesignThemes.Wpf.PackIconKind.WindowRestore;
            }
            else
            {
                btnMaxPackIcon.Kind = MaterialDesignThemes.Wpf.PackIconKind.WindowMaximize;
            }
        }
        /// <summary>
        /// 进度显示
        /// </summary>
        /// <param name="state"></param>
        private void ProgressTimerCallback(object state)
        {
            // Any exception, such as a missing channel key, is logged, and that tick does nothing
            // more; the next tick tries again.
            try
            {
                // Before the first successful init, progress counts items in every channel. For
                // example, 1600 items give 1600 / 3200 * 100 = 50. Only the first true flag below
                // is used, in the order they are checked.
                if (!IsConnected)
                {
                    double sum = 0;
                    foreach(var item in GlobalParameter.Instance.ChannelData)
                    {
                        sum += item.Value.Count;
                    }
                    double per = sum / 3200 * 100;

                    // The callback is off the UI thread, so the bar is set through the dispatcher.
                    // The null check skips the update if the dialog content has already been
                    // removed.
                    Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        if (DialogHost.DialogContent != null)
                        {
                            (DialogHost.DialogContent as ProgressView).ProgressBar.Value = per;
                        }
                    });
                }
                else if (GlobalParameter.Instance.IsLoadMode)
                {
                    double sum = 0;
                    // Sums channels 0 to 25 inclusive. For example, 1459 items give 1459 / 2918 *
                    // 100 = 50.
                    for (byte i = 0; i <= 25; i++)
                    {
                        sum += GlobalParameter.Instance.ChannelData[(AudioChannels)i].Count;
                    }
                    double per = sum / 2918 * 100;
                    Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        if (DialogHost.DialogContent != null)
                        {
                            (DialogHost.DialogContent as ProgressView).ProgressBar.Value = per;
                        }
                    });
                }
                else if (GlobalParameter.Instance.IsLoadHideMode)
                {
                    double sum = 0;
                    // Sums only channels 22, 23 and 24. For example, 30 items give 30 / 75 * 100 =
                    // 40.
                    for (byte i = 22; i <= 24; i++)
                    {
                        sum += GlobalParameter.Instance.ChannelData[(AudioChannels)i].Count;
                    }
                    double per = sum / 75 * 100;
                    Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        if (DialogHost.DialogContent != null)
                        {
                            (DialogHost.DialogContent as ProgressView).ProgressBar.Value = per;
                        }
                    });
                }
                else if (GlobalParameter.Instance.IsLoadPC)
                {

                    // Counts finished PC data sets at 26 steps each plus the steps of the current
                    // one. For example, with LoadPCNum 2, CurrentLoadPcNumber 2 and
                    // PcDownLoadProgres 13, the result is (13 + 26) / 52 * 100 = 75.
                    double per = (GlobalParameter.Instance.PcDownLoadProgres + ((double)GlobalParameter.Instance.CurrentLoadPcNumber - 1) * 26.0) / (26.0 * GlobalParameter.Instance.LoadPCNum) * 100.0;
                    Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        if (DialogHost.DialogContent != null)
                        {
                            (DialogHost.DialogContent as ProgressView).ProgressBar.Value = per;
                        }
                    });
                }
                else if (GlobalParameter.Instance.IsLoadHidePC)
                {
                    // Counts finished hidden sets at 3 steps each plus the steps of the current one
                    // above its start value of 21.
                    double per = ((GlobalParameter.Instance.PcDownLoadProgres - 21) + ((double)GlobalParameter.Instance.CurrentLoadPcNumber - 1) * 3) / (3 * (double)GlobalParameter.Instance.LoadPCNum) * 100.0;
                    Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        if (DialogHost.DialogContent != null)
                        {
                            (DialogHost.DialogContent as ProgressView).ProgressBar.Value = per;
                        }
                    });
                }
            }
            catch (Exception ex) { App.logger.Error($"更新进度出错", ex); }
        }
        /// <summary>
        /// Acts only while IsLoadMode is set. It then asks the device for its panel-lock state,
        /// clears the flag so that polling stops using that branch, and closes the dialog.
        /// </summary>
        private void DataHandler_LoadFinishEvent(object? sender, EventArgs e)
        {
            if (GlobalParameter.Instance.IsLoadMode)
            {
                string context = NLogConfig.Lang == 0 ? "调用数据完成" : "Loading Data completed.";
                // The mode is set before sending, so DataHandler knows which reply it is waiting
                // for.
                DataHandler.systemEnums = SystemEnums.PanelLock;
                CommunicationFactory.communication.SendCommand(AudioChannels.DeviceSettings, SystemEnums.PanelLock, null, ReadWriteEnums.ReadCtl);
                GlobalParameter.Instance.IsLoadMode = false;
                DialogHost.IsOpen = false;
                Snackbar.MessageQueue.Enqueue(context);
                if (ProgressTimer != null)
                {
                    ProgressTimer.Change(-1, -1);
                }
            }
        }
        /// <summary>
        /// The IsConnected guard makes only the first init after connecting update the status,
        /// start the communication's timer and stop the progress polling.
        /// </summary>
        private void DataHandler_FinishInitEvent(object? sender, EventArgs e)
        {
            if (!IsConnected)
            {
                App.logger.Info($"连接成功");
                ConnectText.Source = new BitmapImage(new Uri("../Image/Connect.png", UriKind.Relative));
                if (NLogConfig.Lang == 0)
                {
                    ConnectText1.Text = "已连接";
                }
                else
                {
                    ConnectText1.Text = "Online";
                }
                ConnectText1.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1EAA39"));
                DialogHost.IsOpen = false;
                string context = NLogConfig.Lang == 0 ? "连接成功" : "Connection Successful";
                Snackbar.MessageQueue.Enqueue(context);
                IsConnected = true;
                // Starts the communication object's own timer, and only once the link is
                // confirmed.
                CommunicationFactory.communication.StartTimer();
                if (ProgressTimer != null)
                {
                    ProgressTimer.Change(-1, -1);
                }
                // A PanelLock value of 1 from the device shows the password overlay and disables
                // the system and Main areas until Button_Click accepts the code.
                if (1 == GlobalParameter.Instance.PanelLock)
                {
                    ConfirmUserPassword.Visibility = Visibility.Visible;
                    system.IsEnabled = false;
                    Main.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Snapshots the serial ports for the fallback chain, then starts with USB and opens the
        /// progress dialog.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            PortNames = new List<string>();
            foreach (string port in SerialPort.GetPortNames())
            {
                PortNames.Add(port);
            }
            // The dialog update inside CreateHIDCommunication is queued with BeginInvoke. Because
            // this handler runs on the UI thread, that update runs after the ProgressView below
            // has been created.
            CreateHIDCommunication();
            string context = NLogConfig.Lang == 0 ? "USB正在连接中" : "The USB is currently connecting";
            if (ProgressTimer != null)
            {
                ProgressTimer.Change(0, 50);
            }
            DialogHost.IsOpen = true;
            DialogHost.DialogContent = new ProgressView(context);
            (DialogHost.DialogContent as ProgressView).ProgressBar.Value = 5;
        }

        /// <summary>
        /// Blocks any typed text that contains a character other than 0 to 9, so the code box
        /// receives only digits from typing.
        /// </summary>
        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            Regex re = new Regex("[^0-9]");
            e.Handled = re.IsMatch(e.Text);
        }

        /// <summary>
        /// Checks the typed code against GlobalParameter.Instance.PassWord. The text is cleared on
        /// both outcomes so that an entered code does not stay visible.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // On a mismatch the overlay stays and the controls stay disabled; focus returns to the
            // box for another try.
            if (Password.Text != GlobalParameter.Instance.PassWord)
            {
                string context = NLogConfig.Lang == 0 ? "当前密码不匹配" : "The current  password does not match.";
                string caption = NLogConfig.Lang == 0 ? "错误！！！" : "Error";
                MaterialMessageBox.ShowError(context, caption);
                this.Password.Text = string.Empty;
                this.Password.Focus();
                return;
            }
            ConfirmUserPassword.Visibility = Visibility.Collapsed;
            system.IsEnabled = true;
            Main.IsEnabled = true;
            this.Password.Text = string.Empty;
        }

        /// <summary>
        /// Raised by the communication object when PC data has gone to the device. The work is
        /// moved to the UI thread because it touches the dialog and awaits the view model.
        /// </summary>
        private void FinishDownLoadPCDataToDevice(object? sender, EventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(async () =>
            {
                if (GlobalParameter.Instance.IsLoadHidePC)
                {
                    // Sets the step value the IsLoadHidePC progress formula reads before the
                    // hidden data is uploaded.
                    GlobalParameter.Instance.PcDownLoadProgres = 21;
                    int res = await HideModel.UpAlldataFromPC();
                    // Only a result of -1 ends hidden-PC mode and closes the dialog; any other
                    // result leaves the dialog and polling running.
                    if (-1 == res)
                    {
                        string context = NLogConfig.Lang == 0 ? "下载隐藏PC数据完成"  : "Downloading Data completed.";
                        GlobalParameter.Instance.IsLoadHidePC = false;
                        DialogHost.IsOpen = false;
                        Snackbar.MessageQueue.Enqueue(context);
                        if (ProgressTimer != null)
                        {
                            ProgressTimer.Change(-1, -1);
                        }
                    }
                }
            });
        }
        /// <summary>
        /// Handles a failed or lost link. The failed object is unhooked first, so that it cannot
        /// raise events into this window after the next attempt replaces it.
        /// </summary>
        private void Communication_TimeOutEventHandler(object? sender, TimeOutEventArgs e)
        {
            CommunicationFactory.communication.TimeOutEventHandler -= Communication_TimeOutEventHandler;
            CommunicationFactory.communication.DataHandleEventHandler -= DataHandler.Communication_DataHandleEventHandler;
            CommunicationFactory.communication.FinishDownLoadPCDataToDeviceEvent -= FinishDownLoadPCDataToDevice;
            // An online timeout means an established link was lost. The collected channel data and
            // the code box are cleared and the window shows offline, with an error box and a
            // snackbar message.
            if (e.IsOnline)
            {
                Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    // The data is cleared so that the next connection starts from empty; the first
                    // progress formula counts these items.
                    foreach (var item in GlobalParameter.Instance.ChannelData)
                    {
                        item.Value.Clear();
                    }
                    Password.Text = string.Empty;
                    IsConnected = false;
                    ConnectText.Source = new BitmapImage(new Uri("../Image/DisConnect.png", UriKind.Relative));
                    ConnectText1.Text = NLogConfig.Lang == 0 ? "未连接" : "Off line";
                    ConnectText1.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#5C5D60"));
                    DialogHost.IsOpen = false;
                    string context = NLogConfig.Lang == 0 ? "连接失败" : "Connection Failed";
                    Snackbar.MessageQueue.Enqueue(context);
                    string caption = NLogConfig.Lang == 0 ? "错误！" : "Error";
                    MaterialMessageBox.ShowError(context, caption);
                });
            }
            else
            {
                // An offline timeout means the attempt never connected, so the link type that
                // failed picks the next step. The order is USB, then serial ports, then TCP, then
                // failure.
                if (e.Type == CommunicationType.SerialPort)
                {
                    // Tries the next remaining port; when none are left it falls through to the
                    // network.
                    if (PortNames.Count > 0)
                    {
                        CreateSerialPortCommunication();
                    }
                    else
                    {
                        CreateNetCommunication();
                    }
                }
                else if (e.Type == CommunicationType.Usb)
                {
                    // CreateSerialPortCommunication itself goes to the network when no ports were
                    // found.
                    CreateSerialPortCommunication();
                }
                else if (e.Type == CommunicationType.Tcp)
                {
                    // TCP is the last option, so its failure stops polling, closes the dialog and
                    // reports that the connection failed.
                    Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        if (ProgressTimer != null)
                        {
                            ProgressTimer.Change(-1, -1);
                        }
                        DialogHost.IsOpen = false;
                        string context = NLogConfig.Lang == 0 ? "连接失败" : "Connection Failed";
                        Snackbar.MessageQueue.Enqueue(context);
                    });
                }
            }
        }

        /// <summary>
        /// The whole step, including creation and Connect, runs on the UI thread, because the
        /// dialog text and bar are set first.
        /// </summary>
        private void CreateNetCommunication()
        {
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                string context = NLogConfig.Lang == 0 ? "网络正在连接中" : "The network is currently connecting";
                (DialogHost.DialogContent as ProgressView).Context.Text = context;
                (DialogHost.DialogContent as ProgressView).ProgressBar.Value = 5;
                CommunicationFactory.CreateCommunication(CommunicationType.Tcp);
                TryToConnect();
            });
        }
        /// <summary>
        /// Only the dialog text goes through the dispatcher. The USB object is created and
        /// connected on the calling thread straight away.
        /// </summary>
        private void CreateHIDCommunication()
        {
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                string context = NLogConfig.Lang == 0 ? "USB正在连接中" : "The USB is currently connecting";
                (DialogHost.DialogContent as ProgressView).Context.Text = context;
                (DialogHost.DialogContent as ProgressView).ProgressBar.Value = 5;
            });
            CommunicationFactory.CreateCommunication(CommunicationType.Usb);
            TryToConnect();
        }
        /// <summary>
        /// Takes the first remaining port and removes it from PortNames, so each timeout moves on
        /// to the next port.
        /// </summary>
        private void CreateSerialPortCommunication()
        {
            if (PortNames.Count == 0)
            {
                CreateNetCommunication();
                return;
            }
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                string context = NLogConfig.Lang == 0 ? "串口正在连接中" : "Serial port is currently connecting";
                (DialogHost.DialogContent as ProgressView).Context.Text = context;
                (DialogHost.DialogContent as ProgressView).ProgressBar.Value = 5;
            });
            // The port is removed before connecting, so a retry after a timeout never picks the
            // same port again.
            string portName = PortNames[0];
            PortNames.RemoveAt(0);
            CommunicationFactory.CreateCommunication(CommunicationType.SerialPort, portName);
            TryToConnect();
        }
        /// <summary>
        /// Hooks this window's handlers onto the object just created by CommunicationFactory before
        /// calling Connect, so an early timeout or data event is not missed.
        /// </summary>
        private void TryToConnect()
        {
            // Every path that replaces or closes the communication removes these three handlers,
            // so each object is hooked only while it is the current one.
            CommunicationFactory.communication.TimeOutEventHandler += Communication_TimeOutEventHandler;
            CommunicationFactory.communication.DataHandleEventHandler += DataHandler.Communication_DataHandleEventHandler;
            CommunicationFactory.communication.FinishDownLoadPCDataToDeviceEvent += FinishDownLoadPCDataToDevice;
            CommunicationFactory.communication.Connect();
        }

        /// <summary>
        /// Closing the window by any route ends the process, the same as the close buttons.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            Environment.Exit(0);
        }

        /// <summary>
        /// Enter drops keyboard focus. Q and A step the music slider, W and S step mic, and E and D
        /// step effect by 1 within each slider's Minimum and Maximum.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Enter:
                    {
                        Keyboard.ClearFocus();
                    }
                    break;
                // The bound check stops a step from starting at or beyond the limit. For example,
                // a slider at Maximum ignores Q.
                case Key.Q:
                    {
                        if (music.Value < music.Maximum)
                        {
                            music.Value += 1;
                        }
                    }
                    break;
                case Key.A:
                    {
                        if (music.Value > music.Minimum)
                        {
                            music.Value -= 1;
                        }
                    }
                    break;
                case Key.W:
                    {
                        if (mic.Value < mic.Maximum)
                        {
                            mic.Value += 1;
                        }
                    }
                    break;
                case Key.S:
                    {
                        if (mic.Value > mic.Minimum)
                        {
                            mic.Value -= 1;
                        }
                    }
                    break;
                case Key.E:
                    {
                        if (effect.Value < effect.Maximum)
                        {
                            effect.Value += 1;
                        }
                    }
                    break;
                case Key.D:
                    {
                        if (effect.Value > effect.Minimum)
                        {
                            effect.Value -= 1;
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Clicking the status icon while offline rebuilds the port list and restarts the whole
        /// chain from USB; while online it does nothing.
        /// </summary>
        private void ConnectText_MouseDown(object sender, RoutedEventArgs e)
        {
            if (!CommunicationFactory.communication.IsOnline)
            {
                // An attempt still running is unhooked first, so that its timeout cannot step the
                // chain or unhook the new link; creating the new link closes it.
                CommunicationFactory.communication.TimeOutEventHandler -= Communication_TimeOutEventHandler;
                CommunicationFactory.communication.DataHandleEventHandler -= DataHandler.Communication_DataHandleEventHandler;
                CommunicationFactory.communication.FinishDownLoadPCDataToDeviceEvent -= FinishDownLoadPCDataToDevice;
                // Cleared before refilling, so ports left over from an earlier attempt are not
                // tried twice.
                PortNames.Clear();
                foreach (string port in SerialPort.GetPortNames())
                {
                    PortNames.Add(port);
                }
                CreateHIDCommunication();
            }
        }

        /// <summary>
        /// Handlers are removed before Close, so any event raised while closing does not reach
        /// Communication_TimeOutEventHandler and start a reconnect.
        /// </summary>
        private void DisConnectEvent(object sender, RoutedEventArgs e)
        {
            if (CommunicationFactory.communication.IsOnline)
            {
                // After unhooking, the channel data is cleared and the status returns to offline,
                // as on a lost link, but without the error box.
                CommunicationFactory.communication.TimeOutEventHandler -= Communication_TimeOutEventHandler;
                CommunicationFactory.communication.DataHandleEventHandler -= DataHandler.Communication_DataHandleEventHandler;
                CommunicationFactory.communication.FinishDownLoadPCDataToDeviceEvent -= FinishDownLoadPCDataToDevice;
                CommunicationFactory.communication.Close();
                foreach (var item in GlobalParameter.Instance.ChannelData)
                {
                    item.Value.Clear();
                }
                IsConnected = false;
                ConnectText.Source = new BitmapImage(new Uri("../Image/DisConnect.png", UriKind.Relative));
                ConnectText1.Text = NLogConfig.Lang == 0 ? "未连接" : "Off line";
                ConnectText1.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#5C5D60"));
                DialogHost.IsOpen = false;
                string context = NLogConfig.Lang == 0 ? "连接断开" : "Disconnected Successfully";
                Snackbar.MessageQueue.Enqueue(context);
            }
        } 
        /// <summary>
        /// The UpdataView dialog opens modally and only while offline; while online an error box
        /// asks for a disconnect first.
        /// </summary>
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (CommunicationFactory.communication.IsOnline)
            {
                string context = NLogConfig.Lang == 0 ? "请先断开当前连接!" : "Please disconnect the current connection";
                string caption = NLogConfig.Lang == 0 ? "错误！" : "Error";
                MaterialMessageBox.ShowError(context, caption);
            }
            else
            {
                // ShowDialog blocks this handler until that window closes.
                Window window = new UpdataView() { DataContext = new UpdataViewModel(), };
                window.ShowDialog();
            }
        }

        /// <summary>
        /// Ends the process immediately, the same as btnClose.
        /// </summary>
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Environment.Exit(0);
        }

        /// <summary>
        /// Starts a thumb resize by recording the pointer, size and position and capturing the
        /// mouse, so moves outside the window still arrive. Only BottomThumb and RightThumb set a
        /// new direction.
        /// </summary>
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                mouseStartPoint = e.GetPosition(this);
                // e.Source is cast directly to Thumb, so this handler expects presses that come
                // from a thumb.
                Thumb thumb = (Thumb)e.Source;
                if (thumb.Name == "BottomThumb")
                {
                    resizeDirection = ResizeDirection.Bottom;
                    Cursor = System.Windows.Input.Cursors.SizeNS;
                }
                else if (thumb.Name == "RightThumb")
                {
                    resizeDirection = ResizeDirection.Right;
                    Cursor = System.Windows.Input.Cursors.SizeWE;
                }
                isResizing = true;
                originalWidth = ActualWidth;
                originalHeight = ActualHeight;
                originalLeft = Left;
                originalTop = Top;
                CaptureMouse();
            }
        }

        /// <summary>
        /// Applies the offset from the press point to the size captured at the start.
        /// </summary>
        private void Window_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (isResizing)
            {
                var currentPoint = e.GetPosition(this);
                double offsetX = currentPoint.X - mouseStartPoint.X;
                double offsetY = currentPoint.Y - mouseStartPoint.Y;
                switch (resizeDirection)
                {
                    // A horizontal drag also changes height by the offset divided by _aspectRatio.
                    // For example, dragging 100 right from 1100x550 gives 1200x600.
                    case ResizeDirection.Right:
                        Width = originalWidth + offsetX;
                        Height = originalHeight + offsetX / _aspectRatio;
                        break;
                    // A vertical drag also changes width by the offset times _aspectRatio. For
                    // example, dragging 50 down from 1100x550 gives 1200x600.
                    case ResizeDirection.Bottom:
                        Height = originalHeight + offsetY;
                        Width = originalWidth + offsetY * _aspectRatio;
                        break;
                    case ResizeDirection.TopRight:
                        Width = originalWidth + offsetX;
                        Height = originalHeight - offsetY;
                        Top = originalTop + offsetY;
                        break;
                    case ResizeDirection.BottomRight:
                        Width = originalWidth + offsetX;
                        Height = originalHeight + offsetY;
                        break;
                        
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Ends the resize, releases the capture taken in Window_MouseDown and restores the arrow
        /// cursor.
        /// </summary>
        private void Window_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (isResizing)
            {
                isResizing = false;
                ReleaseMouseCapture();
                Cursor = System.Windows.Input.Cursors.Arrow;
            }
        }

        /// <summary>
        /// Sets the zoom floor to half the scale factor the viewer has when it loads. For example,
        /// an initial 1.0 can zoom out no further than 0.5.
        /// </summary>
        private void pdfViewer_Loaded(object sender, RoutedEventArgs e)
        {
            double initialZoom = pdfViewer.ScaleFactor;
            double minZoom = initialZoom / 2;
            pdfViewer.ScaleFactor = initialZoom;
            // Any change that goes below the floor is reset to the floor; zooming in has no limit
            // here.
            pdfViewer.ScaleFactorChanged += (s, args) =>
            {
                if (pdfViewer.ScaleFactor < minZoom)
                {
                    pdfViewer.ScaleFactor = minZoom;
                }
            };
        }
    }
}
