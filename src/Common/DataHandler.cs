/*
 * Turns read replies from the device into stored state and drives a load sequence in which each
 * reply triggers the next request. Each packet is marshalled to the UI thread, split into method,
 * module, register address and payload, and routed. Meter data goes out through UpdataLevelEvent,
 * channel modules fill byte lists in GlobalParameter.Instance.ChannelData through ProcessData, and
 * DeviceSettings replies go to HandleRegisterData. Channel modules are read in a fixed chain that
 * ends in the device settings steps. The shared systemEnums marker gates those steps, so each
 * handler accepts only the reply it awaits, then advances the marker and sends the next read.
 */
using BlankApp.Enums;
using BlankApp.Events;
using BlankApp.Link;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Threading;

namespace BlankApp.Common
{
    public static class DataHandler
    {
        /// <summary>
        /// Step marker for the device settings sequence. Each settings handler returns at once
        /// unless the marker holds the step it expects, and it moves the marker on when it sends
        /// the next read. ProcessData sets the marker to DeviceModeName to start the sequence, and
        /// the PanelLockPassword branch sets it to None at the end.
        /// </summary>
        public static SystemEnums systemEnums;
        /// <summary>
        /// Raised with a null sender once the panel lock password, the last settings step, has been
        /// stored.
        /// </summary>
        public static event EventHandler FinishInitEvent;
        /// <summary>
        /// Raised with a null sender when a module finishes while a load flag in GlobalParameter is
        /// set, right after the matching init call. The read chain stops there instead of moving
        /// on.
        /// </summary>
        public static event EventHandler LoadFinishEvent;
        /// <summary>
        /// Carries the raw meter payload of VolumeIndicator replies; nothing is stored for it here.
        /// </summary>
        public static event EventHandler<UpdateLevelEventArgs> UpdataLevelEvent;
        /// <summary>
        /// Entry point for parsed packets from the link. All work is queued to the UI thread, so
        /// GlobalParameter and systemEnums are only changed there.
        /// </summary>
        public static void Communication_DataHandleEventHandler(object sender, DataHandleEventArgs e)
        {
            // BeginInvoke with Send priority queues the work ahead of lower-priority dispatcher
            // work and returns at once, so replies are handled one at a time on the UI thread.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Send, new Action(() => {
                byte[] packet = e.Packet;
                // Packet layout: byte 0 is the read/write method, byte 1 the module, byte 2 the
                // register address, and the rest is payload. The packet must hold at least three
                // bytes for these reads.
                ReadWriteEnums method = (ReadWriteEnums)packet[0];
                AudioChannels Module = (AudioChannels)packet[1];
                byte registerAddress = packet[2];
                byte[] packetSource = packet.Skip(3).ToArray();
                // Read replies are handled and acknowledgements of PC data writes are counted;
                // other packets are dropped.
                if (method == ReadWriteEnums.ReadCtl)
                {

                    switch (Module)
                    {
                        // Meter replies are passed straight to listeners and take no part in the
                        // load chain.
                        case AudioChannels.VolumeIndicator:
                            UpdataLevelEvent?.Invoke(null, new UpdateLevelEventArgs() { Level = packetSource });
                            break;
                        // Each channel case makes sure the module has a byte list, then passes
                        // ProcessData the module that follows it in the chain and its expected
                        // byte length. Here MusicLeft leads to MusicRight, with 190 bytes
                        // expected.
                        case AudioChannels.MusicLeft:
                            if (!GlobalParameter.Instance.ChannelData.ContainsKey(AudioChannels.MusicLeft))
                            {
                                GlobalParameter.Instance.ChannelData[AudioChannels.MusicLeft] = new List<byte>();
                            }
                            ProcessData(Module, GlobalParameter.Instance.ChannelData[AudioChannels.MusicLeft], registerAddress, AudioChannels.MusicRight, packetSource, 190);
                            break;
                        case AudioChannels.MusicRight:
                            if (!GlobalParameter.Instance.ChannelData.ContainsKey(AudioChannels.MusicRight))
                            {
                                GlobalParameter.Instance.ChannelData[AudioChannels.MusicRight] = new List<byte>();
                            }
                            ProcessData(Module, GlobalParameter.Instance.ChannelData[AudioChannels.MusicRight], registerAddress, AudioChannels.DynamicEqualizer, packetSource, 150);
                            break;
                        case AudioChannels.DynamicEqualizer:
                            if (!GlobalParameter.Instance.ChannelData.ContainsKey(AudioChannels.DynamicEqualizer))
                            {
                                GlobalParameter.Instance.ChannelData[AudioChannels.DynamicEqualizer] = new List<byte>();
                            }
                            ProcessData(Module, GlobalParameter.Instance.ChannelData[AudioChannels.DynamicEqualizer], registerAddress, AudioChannels.MIC1, packetSource, 62);
                            break;
                        case AudioChannels.MIC1:
                            if (!GlobalParameter.Instance.ChannelData.ContainsKey(AudioChannels.MIC1))
                            {
                                GlobalParameter.Instance.ChannelData[AudioChannels.MIC1] = new List<byte>();
                            }
                            ProcessData(Module, GlobalParameter.Instance.ChannelData[AudioChannels.MIC1], registerAddress, AudioChannels.MIC2, packetSource, 230);
                            break;
                        case AudioChannels.MIC2:
                            if (!GlobalParameter.Instance.ChannelData.ContainsKey(AudioChannels.MIC2))
                            {
                                GlobalParameter.Instance.ChannelData[AudioChannels.MIC2] = new List<byte>();
                            }
                            ProcessData(Module, GlobalParameter.Instance.ChannelData[AudioChannels.MIC2], registerAddress, AudioChannels.ECHOA, packetSource, 230);
                            break;
                        case AudioChannels.ECHOA:
                            if (!GlobalParameter.Instance.ChannelData.ContainsKey(AudioChannels.ECHOA))
                            {
                                GlobalParameter.Instance.ChannelData[AudioChannels.ECHOA] = new List<byte>();
                            }
                            ProcessData(Module, GlobalParameter.Instance.ChannelData[AudioChannels.ECHOA], registerAddress, AudioChannels.ECHOB, packetSource, 98);
                            break;
                        case AudioChannels.ECHOB:
                            if (!GlobalParameter.Instance.ChannelData.ContainsKey(AudioChannels.ECHOB))
                            {
                                GlobalParameter.Instance.ChannelData[AudioChannels.ECHOB] = new List<byte>();
                            }
                            ProcessData(Module, GlobalParameter.Instance.ChannelData[AudioChannels.ECHOB], registerAddress, AudioChannels.REVERB, packetSource, 98);
                            break;
                        case AudioChannels.REVERB:
                            if (!GlobalParameter.Instance.ChannelData.ContainsKey(AudioChannels.REVERB))
                            {
                                GlobalParameter.Instance.ChannelData[AudioChannels.REVERB] = new List<byte>();
                            }
                            ProcessData(Module, GlobalParameter.Instance.ChannelData[AudioChannels.REVERB], registerAddress, AudioChannels.MainOutputLeftKaraoke, packetSource, 92);
                            break;
                        case AudioChannels.MainOutputLeftKaraoke:
                            if (!GlobalParameter.Instance.ChannelData.ContainsKey(AudioChannels.MainOutputLeftKaraoke))
                            {
                                GlobalParameter.Instance.ChannelData[AudioChannels.MainOutputLeftKaraoke] = new List<byte>();
                            }
                            ProcessData(Module, GlobalParameter.Instance.ChannelData[AudioChannels.MainOutputLeftKaraoke], registerAddress, AudioChannels.MainOutputLeftDance, packetSource, 142);
                            break;
                        case AudioChannels.MainOutputLeftDance:
                            if (!GlobalParameter.Instance.ChannelData.ContainsKey(AudioChannels.MainOutputLeftDance))
                            {
                                GlobalParameter.Instance.ChannelData[AudioChannels.MainOutputLeftDance] = new List<byte>();
                            }
                            ProcessData(Module, GlobalParameter.Instance.ChannelData[AudioChannels.MainOutputLeftDance], registerAddress, AudioChannels.MainOutputRightKaraoke, packetSource, 142);
                            break;
                        case AudioChannels.MainOutputRightKaraoke:
                            if (!GlobalParameter.Instance.ChannelData.ContainsKey(AudioChannels.MainOutputRightKaraoke))
                            {
                                GlobalParameter.Instance.ChannelData[AudioChannels.MainOutputRightKaraoke] = new List<byte>();
                            }
                            ProcessData(Module, GlobalParameter.Instance.ChannelData[AudioChannels.MainOutputRightKaraoke], registerAddress, AudioChannels.MainOutputRightDance, packetSource, 142);
                            break;
                        case AudioChannels.MainOutputRightDance:
                            if (!GlobalParameter.Instance.ChannelData.ContainsKey(AudioChannels.MainOutputRightDance))
                            {
                                GlobalParameter.Instance.ChannelData[AudioChannels.MainOutputRightDance] = new List<byte>();
                            }
                            ProcessData(Module, GlobalParameter.Instance.ChannelData[AudioChannels.MainOutputRightDance], registerAddress, AudioChannels.SurroundLeftKaraoke, packetSource, 142);
                            break;
                        case AudioChannels.SurroundLeftKaraoke:
                            if (!GlobalParameter.Instance.ChannelData.ContainsKey(AudioChannels.SurroundLeftKaraoke))
                            {
                                GlobalParameter.Instance.ChannelData[AudioChannels.SurroundLeftKaraoke] = new List<byte>();
                            }
                            ProcessData(Module, GlobalParameter.Instance.ChannelData[AudioChannels.SurroundLeftKaraoke], registerAddress, AudioChannels.SurroundLeftDance, packetSource, 142);
                            break;
                        case AudioChannels.SurroundLeftDance:
                            if (!GlobalParameter.Instance.ChannelData.ContainsKey(AudioChannels.SurroundLeftDance))
                            {
                                GlobalParameter.Instance.ChannelData[AudioChannels.SurroundLeftDance] = new List<byte>();
                            }
                            ProcessData(Module, GlobalParameter.Instance.ChannelData[AudioChannels.SurroundLeftDance], registerAddress, AudioChannels.SurroundRightKaraoke, packetSource, 142);
                            break;
                        case AudioChannels.SurroundRightKaraoke:
                            if (!GlobalParameter.Instance.ChannelData.ContainsKey(AudioChannels.SurroundRightKaraoke))
                            {
                                GlobalParameter.Instance.ChannelData[AudioChannels.SurroundRightKaraoke] = new List<byte>();
                            }
                            ProcessData(Module, GlobalParameter.Instance.ChannelData[AudioChannels.SurroundRightKaraoke], registerAddress, AudioChannels.SurroundRightDance, packetSource, 142);
                            break;
                        case AudioChannels.SurroundRightDance:
                            if (!GlobalParameter.Instance.ChannelData.ContainsKey(AudioChannels.SurroundRightDance))
                            {
                                GlobalParameter.Instance.ChannelData[AudioChannels.SurroundRightDance] = new List<byte>();
                            }
                            ProcessData(Module, GlobalParameter.Instance.ChannelData[AudioChannels.SurroundRightDance], registerAddress, AudioChannels.CenterKaraoke, packetSource, 142);
                            break;
                        case AudioChannels.CenterKaraoke:
                            if (!GlobalParameter.Instance.ChannelData.ContainsKey(AudioChannels.CenterKaraoke))
                            {
                                GlobalParameter.Instance.ChannelData[AudioChannels.CenterKaraoke] = new List<byte>();
                            }
                            ProcessData(Module, GlobalParameter.Instance.ChannelData[AudioChannels.CenterKaraoke], registerAddress, AudioChannels.CenterDance, packetSource, 142);
                            break;
                        case AudioChannels.CenterDance:
                            if (!GlobalParameter.Instance.ChannelData.ContainsKey(AudioChannels.CenterDance))
                            {
                                GlobalParameter.Instance.ChannelData[AudioChannels.CenterDance] = new List<byte>();
                            }
                            ProcessData(Module, GlobalParameter.Instance.ChannelData[AudioChannels.CenterDance], registerAddress, AudioChannels.SubwooferKaraoke, packetSource, 142);
                            break;
                        case AudioChannels.SubwooferKaraoke:
                            if (!GlobalParameter.Instance.ChannelData.ContainsKey(AudioChannels.SubwooferKaraoke))
                            {
                                GlobalParameter.Instance.ChannelData[AudioChannels.SubwooferKaraoke] = new List<byte>();
                            }
                            ProcessData(Module, GlobalParameter.Instance.ChannelData[AudioChannels.SubwooferKaraoke], registerAddress, AudioChannels.SubwooferDance, packetSource, 142);
                            break;
                        case AudioChannels.SubwooferDance:
                            if (!GlobalParameter.Instance.ChannelData.ContainsKey(AudioChannels.SubwooferDance))
                            {
                                GlobalParameter.Instance.ChannelData[AudioChannels.SubwooferDance] = new List<byte>();
                            }
                            ProcessData(Module, GlobalParameter.Instance.ChannelData[AudioChannels.SubwooferDance], registerAddress, AudioChannels.RecordingScoring, packetSource, 142);
                            break;
                        case AudioChannels.RecordingScoring:
                            if (!GlobalParameter.Instance.ChannelData.ContainsKey(AudioChannels.RecordingScoring))
                            {
                                GlobalParameter.Instance.ChannelData[AudioChannels.RecordingScoring] = new List<byte>();
                            }
                            ProcessData(Module, GlobalParameter.Instance.ChannelData[AudioChannels.RecordingScoring], registerAddress, AudioChannels.LowMidHighBoost, packetSource, 64);
                            break;
                        case AudioChannels.LowMidHighBoost:
                            if (!GlobalParameter.Instance.ChannelData.ContainsKey(AudioChannels.LowMidHighBoost))
                            {
                                GlobalParameter.Instance.ChannelData[AudioChannels.LowMidHighBoost] = new List<byte>();
                            }
                            // LowMidHighBoost hands over to the hidden channels, which are read in
                            // the order MusicHidden, MICAHidden, MICBHidden.
                            ProcessData(Module, GlobalParameter.Instance.ChannelData[AudioChannels.LowMidHighBoost], registerAddress, AudioChannels.MusicHidden, packetSource, 86);
                            break;
                        case AudioChannels.MusicHidden:
                            if (!GlobalParameter.Instance.ChannelData.ContainsKey(AudioChannels.MusicHidden))
                            {
                                GlobalParameter.Instance.ChannelData[AudioChannels.MusicHidden] = new List<byte>();
                            }
                            ProcessData(Module, GlobalParameter.Instance.ChannelData[AudioChannels.MusicHidden], registerAddress, AudioChannels.MICAHidden, packetSource, 52);
                            break;
                        case AudioChannels.MICAHidden:
                            if (!GlobalParameter.Instance.ChannelData.ContainsKey(AudioChannels.MICAHidden))
                            {
                                GlobalParameter.Instance.ChannelData[AudioChannels.MICAHidden] = new List<byte>();
                            }
                            ProcessData(Module, GlobalParameter.Instance.ChannelData[AudioChannels.MICAHidden], registerAddress, AudioChannels.MICBHidden, packetSource, 52);
                            break;
                        case AudioChannels.MICBHidden:
                            if (!GlobalParameter.Instance.ChannelData.ContainsKey(AudioChannels.MICBHidden))
                            {
                                GlobalParameter.Instance.ChannelData[AudioChannels.MICBHidden] = new List<byte>();
                            }
                            // MICBHidden leads to VolumeSettings, unless ProcessData stops early
                            // during a hidden load.
                            ProcessData(Module, GlobalParameter.Instance.ChannelData[AudioChannels.MICBHidden], registerAddress, AudioChannels.VolumeSettings, packetSource, 52);
                            break;
                        case AudioChannels.VolumeSettings:
                            if (!GlobalParameter.Instance.ChannelData.ContainsKey(AudioChannels.VolumeSettings))
                            {
                                GlobalParameter.Instance.ChannelData[AudioChannels.VolumeSettings] = new List<byte>();
                            }
                            // VolumeSettings is last in the channel chain. Its next module is
                            // DeviceSettings, which makes ProcessData start the settings steps.
                            ProcessData(Module, GlobalParameter.Instance.ChannelData[AudioChannels.VolumeSettings], registerAddress, AudioChannels.DeviceSettings, packetSource, 22);
                            break;
                        case AudioChannels.DeviceSettings:
                            // DeviceSettings replies carry single settings keyed by register
                            // address rather than blocks of channel registers.
                            HandleRegisterData(registerAddress, packetSource);
                            break;
                        // Replies for any other module are ignored.
                        default:
                            break;
                    }
                }
                // Each acknowledged PC data write is one step of the download progress.
                else if (Module == AudioChannels.DeviceSettings && (SystemEnums)registerAddress == SystemEnums.DownPCDataToDevice)
                {
                    GlobalParameter.Instance.PcDownLoadProgres++;
                }
            }));
        }

        /// <summary>
        /// Routes a DeviceSettings reply by its register address. Names, current presets, panel
        /// lock and sync go to helpers, while the view flags, source count and password are handled
        /// inline. Every branch checks systemEnums before storing anything, so a reply for a step
        /// that is not current changes no state.
        /// </summary>
        private static void HandleRegisterData(byte RegisterAddress, byte[] packetSource)
        {
            int channelNum_Hide;
            switch ((SystemEnums)RegisterAddress)
            {
                case SystemEnums.DeviceModeName:
                    // Name replies need at least 20 payload bytes. The first 20 are decoded as
                    // ASCII and trimmed, and an optional 21st byte gives the list index, which
                    // defaults to 0 when absent.
                    string blockString = Encoding.ASCII.GetString(packetSource, 0, 20).Trim();
                    channelNum_Hide = 0;
                    if (packetSource.Length >= 21) { channelNum_Hide = packetSource[20]; }                    
                    HandleDeviceModeName(blockString, channelNum_Hide);                    
                    break;
                case SystemEnums.HideDeviceModeName:
                    // Same layout as the user name reply, applied to the hidden name list.
                    string blockString_Hide = Encoding.ASCII.GetString(packetSource, 0, 20).Trim();
                    channelNum_Hide = 0;
                    if (packetSource.Length >= 21) { channelNum_Hide = packetSource[20]; }                    
                    HandleHideDeviceModeName(blockString_Hide, channelNum_Hide);
                    break;
                case SystemEnums.LoadDeviceMode:
                    HandleLoadDeviceMode(packetSource);
                    break;
                case SystemEnums.HideLoadDeviceMode:
                    HandleHideLoadDeviceMode(packetSource);
                    break;
                case SystemEnums.PanelLock:
                    HandlePanelLock(packetSource);
                    break;
                case SystemEnums.IsShowSync:
                    HandleIsShowSync(packetSource);
                    break;
                case SystemEnums.ShowHiddenView:
                    // Each view flag step stores the first payload byte and requests the next
                    // setting, in the order ShowHiddenView, ShowRecordingScoringView,
                    // MusicSourceNumber, PanelLock.
                    if (systemEnums != SystemEnums.ShowHiddenView) return;
                    GlobalParameter.Instance.IsShowHiddenView = packetSource[0];
                    systemEnums = SystemEnums.ShowRecordingScoringView;
                    CommunicationFactory.communication.SendCommand(AudioChannels.DeviceSettings, SystemEnums.ShowRecordingScoringView, null, ReadWriteEnums.ReadCtl);
                    break;
                case SystemEnums.ShowRecordingScoringView:
                    if (systemEnums != SystemEnums.ShowRecordingScoringView) return;
                    systemEnums = SystemEnums.MusicSourceNumber;
                    GlobalParameter.Instance.IsShowRecordingScoringView = packetSource[0];
                    CommunicationFactory.communication.SendCommand(AudioChannels.DeviceSettings, SystemEnums.MusicSourceNumber, null, ReadWriteEnums.ReadCtl);
                    break;
                case SystemEnums.MusicSourceNumber:
                    if (systemEnums != SystemEnums.MusicSourceNumber) return;
                    // The source count step hands the sequence to the panel lock handler, so
                    // PanelLock is read after the view flags.
                    systemEnums = SystemEnums.PanelLock;
                    GlobalParameter.Instance.MusicInputNum = packetSource[0];
                    CommunicationFactory.communication.SendCommand(AudioChannels.DeviceSettings, SystemEnums.PanelLock, null, ReadWriteEnums.ReadCtl);
                    break;
                case SystemEnums.PanelLockPassword:
                    if (systemEnums != SystemEnums.PanelLockPassword) return;
                    // The marker is cleared before the password is stored, so a repeated password
                    // reply is ignored.
                    systemEnums = SystemEnums.None;
                    HandlePanelLockPassword(packetSource);
                    break;
                // SaveDeviceMode replies are accepted and need no action here.
                case SystemEnums.SaveDeviceMode:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Collects user preset names one index at a time. It runs only while systemEnums holds the
        /// enum's zero value, and an empty name returns without requesting anything further.
        /// Example: with 15 names stored, a reply for index 15 is appended and the count reaches
        /// 16. The hidden name list is then cleared and hidden name 0 is requested.
        /// </summary>
        private static void HandleDeviceModeName(string blockString, int num)
        {
            if (systemEnums != 0) return;
            if (string.IsNullOrEmpty(blockString)) return;

            // An index past the end is appended rather than placed at that index: with 3 names
            // stored, a reply for index 5 becomes entry 3. An index within range overwrites that
            // entry.
            if (GlobalParameter.Instance.ModeItemSource.Count < num + 1)
            {
                GlobalParameter.Instance.ModeItemSource.Add(blockString);
            }
            else
            {
                GlobalParameter.Instance.ModeItemSource[num] = blockString;
            }

            // Sixteen names end this step. Otherwise the next request asks for the index equal to
            // the current count.
            if (GlobalParameter.Instance.ModeItemSource.Count >= 16)
            {
                GlobalParameter.Instance.HideModeItemSource.Clear();
                systemEnums = SystemEnums.HideDeviceModeName;
                // The hidden list was cleared just before, so hidden names fill from index 0.
                CommunicationFactory.communication.SendCommand(AudioChannels.DeviceSettings, SystemEnums.HideDeviceModeName, new ushort[] { 0 }, ReadWriteEnums.ReadCtl);
            }
            else
            {
                CommunicationFactory.communication.SendCommand(AudioChannels.DeviceSettings, SystemEnums.DeviceModeName, new ushort[] { (ushort)GlobalParameter.Instance.ModeItemSource.Count }, ReadWriteEnums.ReadCtl);
            }
        }

        /// <summary>
        /// Collects hidden preset names the same way, gated on HideDeviceModeName. At 16 names it
        /// moves on to read the current user preset.
        /// </summary>
        private static void HandleHideDeviceModeName(string blockString, int num)
        {
            if (systemEnums != SystemEnums.HideDeviceModeName) return;
            if (string.IsNullOrEmpty(blockString)) return;

            if (GlobalParameter.Instance.HideModeItemSource.Count < num + 1)
            {
                GlobalParameter.Instance.HideModeItemSource.Add(blockString);
            }
            else
            {
                GlobalParameter.Instance.HideModeItemSource[num] = blockString;
            }

            if (GlobalParameter.Instance.HideModeItemSource.Count >= 16)
            {
                systemEnums = SystemEnums.LoadDeviceMode;
                CommunicationFactory.communication.SendCommand(AudioChannels.DeviceSettings, SystemEnums.LoadDeviceMode, null, ReadWriteEnums.ReadCtl);
            }
            else
            {
                CommunicationFactory.communication.SendCommand(AudioChannels.DeviceSettings, SystemEnums.HideDeviceModeName, new ushort[] { (ushort)GlobalParameter.Instance.HideModeItemSource.Count }, ReadWriteEnums.ReadCtl);
            }
        }

        /// <summary>
        /// Stores the current user preset from the first payload byte, then requests the current
        /// hidden preset.
        /// </summary>
        private static void HandleLoadDeviceMode(byte[] packetSource)
        {
            if (systemEnums != SystemEnums.LoadDeviceMode) return;
            GlobalParameter.Instance.CurrentUserMode = packetSource[0];            
            systemEnums = SystemEnums.HideLoadDeviceMode;
            CommunicationFactory.communication.SendCommand(AudioChannels.DeviceSettings, SystemEnums.HideLoadDeviceMode, null, ReadWriteEnums.ReadCtl);
        }

        /// <summary>
        /// Stores the current hidden preset from the first payload byte, then requests the sync
        /// setting.
        /// </summary>
        private static void HandleHideLoadDeviceMode(byte[] packetSource)
        {            
            if (systemEnums != SystemEnums.HideLoadDeviceMode) return;
            GlobalParameter.Instance.CurrentHideMode = packetSource[0];            
            systemEnums = SystemEnums.IsShowSync;
            CommunicationFactory.communication.SendCommand(AudioChannels.DeviceSettings, SystemEnums.IsShowSync, null, ReadWriteEnums.ReadCtl);
        }

        /// <summary>
        /// A first byte of 0 sets LRIndependent to true, and any other value sets it to false. The
        /// hidden view flag is requested next.
        /// </summary>
        private static void HandleIsShowSync(byte[] packetSource)
        {
            if (systemEnums != SystemEnums.IsShowSync) return;
            systemEnums = SystemEnums.ShowHiddenView;
            GlobalParameter.Instance.LRIndependent = packetSource[0] == 0 ? true : false;
            CommunicationFactory.communication.SendCommand(AudioChannels.DeviceSettings, SystemEnums.ShowHiddenView, null, ReadWriteEnums.ReadCtl);
        }

        /// <summary>
        /// Stores the panel lock byte and requests the password. This step is reached from
        /// MusicSourceNumber, not from IsShowSync.
        /// </summary>
        private static void HandlePanelLock(byte[] packetSource)
        {
            if (systemEnums != SystemEnums.PanelLock) return;
            systemEnums = SystemEnums.PanelLockPassword;
            GlobalParameter.Instance.PanelLock = packetSource[0];            
            CommunicationFactory.communication.SendCommand(AudioChannels.DeviceSettings, SystemEnums.PanelLockPassword, null, ReadWriteEnums.ReadCtl);
        }

        /// <summary>
        /// Decodes every payload byte as ASCII, including any trailing zeros, and stores the result
        /// as the password. It then signals that initial reading is done.
        /// </summary>
        private static void HandlePanelLockPassword(byte[] packetSource)
        {
            string password = Encoding.ASCII.GetString(packetSource, 0, packetSource.Length);                     
            GlobalParameter.Instance.PassWord = password;
            FinishInitEvent?.Invoke(null, new EventArgs());
        }

        /// <summary>
        /// Appends one block of a module's registers to its byte list, then requests the next
        /// block, the next module, or the settings steps. A packet is accepted only when its
        /// register address times two equals the bytes already stored and the list is not yet full,
        /// so a duplicate or out-of-order reply is ignored. Example for MusicLeft (190 bytes): a
        /// reply at register 0 with 50 bytes makes the count 50, and the next request starts at
        /// register 25.
        /// </summary>
        private static void ProcessData(AudioChannels module, List<byte> Data, byte registerAddress, AudioChannels nextModule, byte[] packetSource, int modulelen)
        {
            if (Data.Count == registerAddress * 2 && Data.Count != modulelen)
            {
                Data.AddRange(packetSource);
                // mess holds the module to read and its start register, and is sent with
                // LoadDeviceDataToPC.
                var mess = new ushort[2];
                mess[0] = (byte)module;
                // While bytes remain, the next block starts 25 registers later. The check above
                // then expects the stored count to equal twice that address, so each 25-register
                // step must add exactly 50 bytes to keep the chain going.
                if (modulelen - Data.Count > 0)
                {
                    mess[1] = (ushort)(registerAddress + 25);
                }
                else
                {
                    // The module is now full, and a count above modulelen also lands here. If
                    // VolumeSettings fills while a user load flag is set, the data is
                    // reinitialised and LoadFinishEvent is raised without reading device settings.
                    if (module == AudioChannels.VolumeSettings && Data.Count == 22)
                    {
                        if (GlobalParameter.Instance.IsLoadMode || GlobalParameter.Instance.IsLoadPC)
                        {
                            GlobalParameter.Instance.DataInit();
                            LoadFinishEvent?.Invoke(null, new EventArgs());
                            return;
                        }
                    }
                    else if (module == AudioChannels.MICBHidden && Data.Count == 52)
                    {
                        // If MICBHidden fills during a hidden load, the three hidden channels are
                        // reinitialised and the chain stops, so VolumeSettings is not read.
                        if (GlobalParameter.Instance.IsLoadHideMode || GlobalParameter.Instance.IsLoadHidePC)
                        {
                            GlobalParameter.Instance.DataHideInit(AudioChannels.MusicHidden);
                            GlobalParameter.Instance.DataHideInit(AudioChannels.MICAHidden);
                            GlobalParameter.Instance.DataHideInit(AudioChannels.MICBHidden);
                            LoadFinishEvent?.Invoke(null, new EventArgs());
                            return;
                        }
                    }

                    // This branch runs after VolumeSettings in a normal read: it initialises from
                    // the channel data, clears the user names and starts the settings steps at
                    // name index 0. Example: a 22-byte VolumeSettings reply at register 0 fills
                    // the module, and with no load flag set this branch sends the first
                    // DeviceModeName read.
                    if (nextModule == AudioChannels.DeviceSettings)
                    {
                        GlobalParameter.Instance.DataInit();
                        GlobalParameter.Instance.ModeItemSource.Clear();
                        systemEnums = SystemEnums.DeviceModeName;
                        CommunicationFactory.communication.SendCommand(AudioChannels.DeviceSettings, SystemEnums.DeviceModeName, new ushort[] { 0 }, ReadWriteEnums.ReadCtl);
                        return;
                    }

                    // Otherwise the next module is read starting from register 0.
                    mess[0] = (byte)nextModule;
                    mess[1] = 0;
                }
                // Sends either the next block of this module or the first block of the next
                // module.
                CommunicationFactory.communication.SendCommand(AudioChannels.DeviceSettings, SystemEnums.LoadDeviceDataToPC, mess, ReadWriteEnums.ReadCtl);
            }
        }
    }
}
