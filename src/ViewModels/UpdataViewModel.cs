/*
 * Drives a firmware update of one USB HID device. On construction it picks the device by fixed
 * vendor and product IDs, opens a stream, sends an ASCII version query and starts a background
 * reader. The reader passes each 64-byte report to ProcessPacket, which parses the core version
 * reply or signals acknowledge and error replies through one shared ManualResetEvent. Button
 * commands queue the chosen .bin file in 1 KB blocks, each as a header report, sixteen 64-byte
 * slices and a check report. A sender task writes the front item and waits for the device's answer
 * before dequeuing it. The flags shouldStopSending and GetErrorMessage and the event coordinate
 * the UI thread, the reader and the sender.
 */
using BespokeFusion;
using HidSharp;
using Microsoft.Win32;
using Prism.Commands;
using System;
using System.Buffers;
using System.Collections.Concurrent;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using BlankApp.Common;
using System.IO;
namespace BlankApp.ViewModels
{
    public class UpdataViewModel : Prism.Mvvm.BindableBase
    {
        /// <summary>
        /// Progress text shown next to the bar, such as "50.0%"; SendFrames sets it from the sender
        /// thread after each acknowledged item.
        /// </summary>
        public string Plan { 
            get => plan;
            set
            {
                plan = value;
                RaisePropertyChanged("Plan");
            }
        }
        string filePath = string.Empty;
        public bool IsConnect
        {
            get => isConnect;
            set { isConnect = value; RaisePropertyChanged("IsConnect"); }
        }
        private string coreVersion;
        HidStream hidStream;
        private Task ReceiveTask;

        ConcurrentQueue<byte[]> sendBuffer;
        /// <summary>
        /// Counts consecutive 1500 ms waits with no reply for the item at the front of the queue;
        /// any reply resets it, and at 5 the sender gives up.
        /// </summary>
        private volatile int infoW = 0;
        private  volatile int count = 0;
        //发送线程标志
        volatile bool shouldStopSending = false;
        //是否正在发送
        private Task SendDataTask;
        private string connectStatus = "Device unconnected";
        private bool isConnect = false;
        /// <summary>
        /// Set by the reader when the device answers 0xEE 0xAA; after the event wakes it, the
        /// sender checks this to choose between resending the whole current block and moving on.
        /// </summary>
        public volatile bool GetErrorMessage = false;
        /// <summary>
        /// Manual-reset, so it stays signalled after a reply until someone calls Reset; the sender
        /// resets it after every reply, or the next WaitOne would return at once without a new
        /// answer.
        /// </summary>
        private ManualResetEvent responseEvent = new ManualResetEvent(false);
        private string plan = "0%";
        private bool isEnabled = true;
        private int progressBarValue;
        /// <summary>
        /// Set to totalPacketCount - 1 at upload start, so the last block index maps to 100%.
        /// </summary>
        private int maximum = 100;
        public bool IsEnabled { 
            get => isEnabled; 
            set
            {
                isEnabled = value;
                RaisePropertyChanged("IsEnabled");
            }
        }
        public int ProgressBarValue
        {
            get => progressBarValue;
            set { progressBarValue = value;RaisePropertyChanged("ProgressBarValue"); }
        }

        public int Maximum
        {
            get => maximum;
            set { maximum = value;RaisePropertyChanged("Maximum"); }
        }
        public string CoreVersion { get => coreVersion; set { coreVersion = value; RaisePropertyChanged("CoreVersion"); } }
        public string FilePath { get => filePath; set { filePath = value;RaisePropertyChanged("FilePath"); } }
        public string ConnectStatus { 
            get =>connectStatus;
            set {connectStatus = value; RaisePropertyChanged("ConnectStatus"); }
        }
        public DelegateCommand<object> ButtonChangedCommand { get; set; }
        public UpdataViewModel() {
            ButtonChangedCommand = new DelegateCommand<object>(ButtonChanged);
            //连接设备
            var deviceList = DeviceList.Local;
            // FirstOrDefault yields null when nothing matches; if several devices match, the first
            // is used.
            var device = deviceList.GetHidDevices().Where(t => t.ProductID == 0x0419 && t.VendorID == 0x1984).FirstOrDefault();

            string iniFilePath = AppDomain.CurrentDomain.BaseDirectory + "SystemParameters.ini";
            if (File.Exists(iniFilePath))
            {
                var ini = new IniFile(iniFilePath);
            }
            sendBuffer = new ConcurrentQueue<byte[]>();
            connectStatus = NLogConfig.Lang == 0 ? "设备未连接" : "UnLink";
            // Runs on every change to the local device list. While connected it does nothing;
            // otherwise it searches again and either stops the reader or reopens the stream and
            // asks for the version again. IsConnect turns true only when the version reply is
            // parsed.
            deviceList.Changed += (s, e) =>
            {
                if (IsConnect)
                {
                    return;
                }
                device = DeviceList.Local.GetHidDevices().Where(t => t.ProductID == 0x0419 && t.VendorID == 0x1984).FirstOrDefault();
                if (device == null)
                {
                    IsConnect = false;
                    ConnectStatus = NLogConfig.Lang == 0 ? "设备未连接" : "UnLink";
                    shouldStopSending = true;
                    return;
                }
                shouldStopSending = false;
                // The stream already open is released, which also ends its reader. TryOpen leaves
                // hidStream null on failure, which the next check handles.
                hidStream?.Dispose();
                device.TryOpen(out hidStream);
                if (hidStream != null)
                {
                    // With no read timeout the reader blocks until a report arrives instead of
                    // failing while the device is idle.
                    hidStream.ReadTimeout = Timeout.Infinite;
                    string command = "ZC_HID_READ_CORE_VERSIONS";
                    SendByteToMCU(command);
                    ReceiveTask = Task.Run(ReceiveFrames);
                }
            };
            // With no device present at startup, a connection comes only from the Changed handler
            // or the Refresh button.
            if (device == null) return;
            shouldStopSending = false;
            device.TryOpen(out hidStream);
            if (hidStream == null) return;
            hidStream.ReadTimeout = Timeout.Infinite;
            {
                string command = "ZC_HID_READ_CORE_VERSIONS";
                SendByteToMCU(command);
                ReceiveTask = Task.Run(ReceiveFrames);
            }
        }
        /// <summary>
        /// 接收数据
        /// </summary>
        private void ReceiveFrames()
        {
            // The flag is seen only between reads, because Read blocks until a report arrives.
            while (!shouldStopSending)
            {
                try
                {
                    // Report byte 0 is the report ID, so the 64 payload bytes are copied from
                    // index 1.
                    var data = new byte[65];
                    var length = hidStream.Read(data);
                    if (length > 0)
                    {
                        var temp = new byte[64];
                        Buffer.BlockCopy(data, 1, temp, 0, 64);   
                        ProcessPacket(temp);
                    }
                }
                catch(Exception)
                {
                    // Any read failure, for example an unplugged device, marks the device as
                    // unlinked and ends the loop; Refresh starts a new reader only when
                    // shouldStopSending is set.
                    IsConnect = false;
                    ConnectStatus = NLogConfig.Lang == 0 ? "设备未连接" : "UnLink";
                    break;
                }
            }
        }
        /// <summary>
        /// 处理包
        /// </summary>
        /// <param name="data"></param>
        private void ProcessPacket(byte[] data)
        {
            // The error flag is set before Set, so the sender already sees it when it wakes; 0xEE
            // 0xBB only wakes the sender.
            if (data[0] == 0xEE && data[1] == 0xBB) responseEvent.Set(); 
            if (data[0] == 0xEE && data[1] == 0xAA){ GetErrorMessage = true; responseEvent.Set(); }
            if (data.Length > 2)
            {
                // The whole 64-byte report is decoded, trailing zero bytes included, so the
                // version text is found by its markers and not by length. Example:
                // "ZC_HID_CORE_VERSIONS+HVER:AB12CD+END" gives CoreVersion "HVER:AB12CD".
                string originalString = Encoding.UTF8.GetString(data);
                // 检查是否以 "ZC_HID_CORE_VERSIONS+" 开头
                int startIndex = originalString.IndexOf("ZC_HID_CORE_VERSIONS+");
                if (startIndex != -1)
                {
                    // 去除前缀
                    startIndex += "ZC_HID_CORE_VERSIONS+".Length;
                    // 查找 "+END"
                    int endIndex = originalString.IndexOf("+END", startIndex);
                    if (endIndex != -1)
                    {
                        // The bound properties are updated on the UI thread, because this runs on
                        // the reader task.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            responseEvent.Reset();
                            IsConnect = true;
                            // 提取子字符串
                            CoreVersion = originalString.Substring(startIndex, endIndex - startIndex);
                            ConnectStatus = NLogConfig.Lang == 0 ? "设备已连接" : "Link";
                        });   
                    }
                }
            }
        }
        /// <summary>
        /// 发送指令
        /// </summary>
        /// <param name="command"></param>
        private void SendByteToMCU(string command)
        {
            try
            {
                // With no stream the call does nothing, and write exceptions are swallowed, so
                // callers get no sign of a failed send.
                if (hidStream == null) return;
                byte[] buffer_ = Encoding.ASCII.GetBytes(command);
                // A 65-byte report: byte 0 is report ID 0 and the ASCII command fills from byte 1,
                // so commands must fit in 64 bytes; unused bytes stay zero.
                byte[] bufferWithHeader = new byte[65];
                bufferWithHeader[0] = 0x00;

                for (int i = 0; i < buffer_.Length; i++)
                {
                    bufferWithHeader[i + 1] = buffer_[i];
                }

                hidStream.Write(bufferWithHeader);
            }
            catch(Exception)
            {
            }
        }
        /// <summary>
        /// 按钮点击
        /// </summary>
        /// <param name="obj"></param>
        private void ButtonChanged(object obj)
        {
            // The command parameter must be a string naming the button; any other type throws on
            // the cast.
            string str = (string)obj;
            string command;
            switch (str)
            {
                case "Refresh":
                    // A new reader starts only when the previous loop has ended; one still blocked
                    // in Read goes on once the flag is cleared, so two readers never share the
                    // stream.
                    if (shouldStopSending)
                    {
                        shouldStopSending = false;
                        if (ReceiveTask == null || ReceiveTask.IsCompleted) ReceiveTask = Task.Run(ReceiveFrames);
                    }
                    // The state stays unlinked until the version reply arrives and ProcessPacket
                    // sets it back to linked.
                    IsConnect = false;
                    ConnectStatus = NLogConfig.Lang == 0 ? "设备未连接" : "UnLink";
                    command = "ZC_HID_READ_CORE_VERSIONS";
                    SendByteToMCU(command);
                    break;
                case "ResetUpdata":
                    if (hidStream == null) return;
                    command = "ZC_HID_UPDATE_RESET";
                    SendByteToMCU(command);
                    break;
                case "JumpApp":
                    if (hidStream == null) return;
                    command = "ZC_HID_UPDATE_JUMPAPP";
                    SendByteToMCU(command);
                    break;
                case "OpenFile":
                    string folder = AppDomain.CurrentDomain.BaseDirectory;
                    // The dialog opens in the folder of the last chosen file if that file still
                    // exists, otherwise in the application folder.
                    if (File.Exists(FilePath)) folder = Path.GetDirectoryName(FilePath);
                    OpenFileDialog openFileDialog = new OpenFileDialog();
                    openFileDialog.Title = "选择 .bin 文件";
                    openFileDialog.Filter = "BIN 文件 (*.bin)|*.bin";
                    openFileDialog.InitialDirectory = folder;
                    if (openFileDialog.ShowDialog() == true)
                    {
                        string selectedFilePath = openFileDialog.FileName;
                        FilePath = selectedFilePath;
                        // The chosen path is saved under section System, key FilePath, in
                        // SystemParameters.ini next to the executable.
                        IniFile ini = new IniFile(AppDomain.CurrentDomain.BaseDirectory + "SystemParameters.ini");
                        ini.WriteString("System", "FilePath", selectedFilePath);
                    }
                    break;
                case "Ready":
                    if (hidStream == null) return;
                    if (string.IsNullOrEmpty(FilePath))
                    {
                        string MessageBoxText = NLogConfig.Lang == 0 ? "未选择文件！" : "No upgrade file is selected!";
                        string Caption = NLogConfig.Lang == 0 ? "错误!" : "Error!";
                        MaterialMessageBox.ShowError(MessageBoxText, Caption);
                        return;
                    }
                    // Ready only sends the start command after the version check; the data itself
                    // goes out on Start.
                    if (CheckVersion() == 0) return;
                    command = "ZC_HID_UPDATE_START";
                    SendByteToMCU(command);
                    break;
                case "Start":
                    if (hidStream == null) return;
                    if (File.Exists(FilePath))
                    {
                        //先校验版本号
                        if (CheckVersion() == 0) return;
                        // Per-run state is reset before anything is queued: block index 0, buttons
                        // disabled, pending signal cleared, queue emptied.
                        CurrentPacketNum = 0;
                        IsEnabled = false;
                        responseEvent.Reset();
                        bytes = File.ReadAllBytes(FilePath);
                        sendBuffer.Clear();
                        //计算总包数量向上取整
                        totalPacketCount = (ushort)Math.Ceiling(bytes.Length / 1024.0);
                        // Only block 0 is queued here; SendFrames queues each next block once the
                        // queue drains.
                        MakePacketFromIndex(bytes, totalPacketCount, CurrentPacketNum);
                        shouldStopSending = false;
                        GetErrorMessage = false;
                        // For 3 blocks Maximum is 2, so the bar reads 100% while block 2 is being
                        // acknowledged.
                        Maximum = (totalPacketCount - 1);
                        ProgressBarValue = 0;
                        Plan = "0%";
                        SendDataTask = Task.Run(SendFrames);
                    }

                    break;
                default:
                    break;

            }
        }
        /// <summary>
        /// These three fields are shared with SendFrames, which reads the file bytes and advances
        /// CurrentPacketNum from its own thread.
        /// </summary>
        private ushort totalPacketCount;
        private ushort CurrentPacketNum;
        byte[] bytes;
        /// <summary>
        /// 打包数据包
        /// </summary>
        private void MakePacketFromIndex(byte[] bytes, ushort totalPacketCount,int i)
        {
            var info = GetDataPacket("ZC_HID_UPDATE_SEND_DATA", bytes, totalPacketCount, i);
            sendBuffer.Enqueue(info);
            //创建 1024 字节的要发送的数据缓冲区
            byte[] sendBytes = new byte[1024];
            // Example: block 2 of a 2500-byte file copies 2500 - 2048 = 452 bytes; the remaining
            // 572 bytes of the 1024-byte buffer stay zero.
            int copyLength = Math.Min(1024, bytes.Length - i * 1024);
            if (copyLength > 0)
            {
                Array.Copy(bytes, i * 1024, sendBytes, 0, copyLength);
            }

            for (int index = 0; index < 16; index++)
            {
                sendBuffer.Enqueue(sendBytes.Skip(index * 64).Take(64).ToArray());
            }
            info = GetDataPacket("ZC_HID_UPDATE_CHECK_DATA", bytes, totalPacketCount, i);
            sendBuffer.Enqueue(info);
            if((i+1) == totalPacketCount)
            {
                var command = "ZC_HID_UPDATE_END";
                var buffer = Encoding.ASCII.GetBytes(command);
                sendBuffer.Enqueue(buffer);
            }
        }
        /// <summary>
        /// 版本号过滤
        /// </summary>
        private int CheckVersion()
        {
            if(!string.IsNullOrEmpty(CoreVersion))
            {
                var pattern = @"HVER:(\w+)";

                // 创建正则表达式对象
                var match = Regex.Match(CoreVersion, pattern);
                // 检查是否匹配成功
                if (match.Success)
                {
                    //判断文件的版本号
                    string version = match.Groups[1].Value.Substring(0,6);
                    string currentFileName = System.IO.Path.GetFileName(FilePath);
                    if (string.IsNullOrEmpty(currentFileName))
                    {
                        string MessageBoxText = NLogConfig.Lang == 0 ? "未选择文件！" : "No upgrade file is selected!";
                        string Caption = NLogConfig.Lang == 0 ? "错误!" : "Error!";
                        MaterialMessageBox.ShowError(MessageBoxText, Caption);
                        return 0;
                    }
                    if (currentFileName.Contains(version))
                    {
                        return 1;
                    }
                    string MessageBoxText1 = NLogConfig.Lang == 0 ? "固件版本不匹配" : "Firmware version mismatch";
                    string Caption1 = NLogConfig.Lang == 0 ? "错误!" : "Error!";
                    MaterialMessageBox.ShowError(MessageBoxText1, Caption1);
                }
                else
                {
                    string MessageBoxText = NLogConfig.Lang == 0 ? "固件版本不匹配" : "Firmware version mismatch";
                    string Caption = NLogConfig.Lang == 0 ? "错误!" : "Error!";
                    MaterialMessageBox.ShowWithCancel(MessageBoxText, Caption);
                }
                return 0;
            }
            return 0;

        }
        /// <summary>
        /// 发送数据
        /// </summary>
        private void SendFrames()
        {
            // Peek leaves the front item queued until the device answers, so a timeout resends the
            // same item. An error reply rebuilds the current block from its header. Five timeouts
            // in a row end the task without restoring shouldStopSending.
            while (true)
            {
                if (sendBuffer.TryPeek(out byte[] data))
                {
                    try
                    {
                        var buffer = new byte[65];
                        buffer[0] = 0x00;
                        // Items are at most 64 bytes and go after report ID 0; shorter items, such
                        // as the END command, are zero-padded to 65 bytes.
                        for (int index = 0; index < data.Length; index++)
                        {
                            buffer[index + 1] = data[index];
                        }
                        hidStream.Write(buffer);    //发送数据
                        if (responseEvent.WaitOne(1500))
                        {
                            if (GetErrorMessage)
                            {
                                responseEvent.Reset();
                                GetErrorMessage = false;
                                sendBuffer.Clear();
                                MakePacketFromIndex(bytes, totalPacketCount, CurrentPacketNum);
                            }
                            else
                            {
                                // Progress follows the block index and not single items. Example:
                                // while block 1 of 3 is sent, 1 / 2 * 100 gives "50.0%". A one-block
                                // file has Maximum 0, and its only block reads 100%.
                                ProgressBarValue = CurrentPacketNum;
                                double plan = Maximum == 0 ? 100 : ((double)ProgressBarValue / Maximum) * 100;
                                Plan = $"{plan:F1}%";   
                                infoW = 0;
                                sendBuffer.TryDequeue(out data);
                                responseEvent.Reset();
                            }
                        }
                        else
                        {
                            infoW++;
                            if(infoW>=5)
                            {
                                Application.Current.Dispatcher.Invoke(() =>
                                {
                                    IsEnabled = true;
                                });
                                infoW = 0;
                                return;
                            }
                        }

                    }
                    catch (Exception)
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            IsEnabled = true;
                        });
                        break;
                    }
                }
                else
                {
                    // Once the queue is drained the loop stops after block totalPacketCount - 1;
                    // otherwise it queues the next block.
                    if (totalPacketCount - 1 <= CurrentPacketNum) break;
                    CurrentPacketNum++;
                    MakePacketFromIndex(bytes, totalPacketCount, CurrentPacketNum);
                }
            }
            // Reached after normal completion or after a write exception. Setting the stop flag
            // also ends the reader loop after its next read.
            Application.Current.Dispatcher.Invoke(() =>
            {
                IsEnabled = true;
            });
            shouldStopSending = true;
        }
        /// <summary>
        /// 获取数据包
        /// </summary>
        /// <param name="command"></param>
        /// <param name="bytes"></param>
        /// <param name="totalPacketCount"></param>
        /// <param name="i"></param>
        /// <returns></returns>
        static byte[] GetDataPacket(string command, byte[] bytes, ushort totalPacketCount,int i)
        {

            ushort CurrentReceivePacketNum = (ushort)i;
            ushort numberOfBytesSent = 1024;
            // Only the real bytes are summed, but zero padding adds nothing, so the sum matches
            // the padded block. The ushort cast keeps the low 16 bits: a sum of 70000 becomes 4464
            // (0x1170) and is written as 0x70, 0x11.
            ushort sum = (ushort)bytes.Skip(i * 1024).Take(1024).Select(b => (int)b).Sum();

            byte[] commandBytes = Encoding.ASCII.GetBytes(command);
            byte[] fullData = new byte[commandBytes.Length + 8];

            int offset = 0;

            Array.Copy(commandBytes, 0, fullData, offset, commandBytes.Length);
            offset += commandBytes.Length;

            fullData[offset] = (byte)(totalPacketCount & 0xFF);
            fullData[offset + 1] = (byte)((totalPacketCount >> 8) & 0xFF);

            fullData[offset + 2] = (byte)(CurrentReceivePacketNum & 0xFF);
            fullData[offset + 3] = (byte)((CurrentReceivePacketNum >> 8) & 0xFF);

            fullData[offset + 4] = (byte)(numberOfBytesSent & 0xFF);
            fullData[offset + 5] = (byte)((numberOfBytesSent >> 8) & 0xFF);

            fullData[offset + 6] = (byte)(sum & 0xFF);
            fullData[offset + 7] = (byte)((sum >> 8) & 0xFF);

            return fullData;

        }

    }
}
