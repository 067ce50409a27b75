/*
 * Keeps the recording/scoring EQ bands, low and high cut filters, bypass and per-source volume,
 * phase and mute in step between the view, a shared parameter store and the device. Each command
 * handler reads the value the view has already written into EQParam or OutPutParameters. It copies
 * that value into GlobalParameter.Instance.AllEQParam[20] or OutPutParameters[12]. When the link
 * is online it sends the value with SendCommand to group 20 at a fixed address. The IsChanged flag
 * gates every handler, and UpdateControlRegion loads the stored values back. Two spectrum commands
 * drive the sound capture service and save their on/off flags in Settings.Default.
 */
using System;
using System.Windows;
using BespokeFusion;
using BlankApp.Common;
using BlankApp.Enums;
using BlankApp.Events;
using BlankApp.Link;
using BlankApp.Models;
using BlankApp.Properties;
using BlankApp.Service;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;

namespace BlankApp.ViewModels
{
    public class RecordingScoringViewModel : BindableBase
    {
        EQModel eQParam;
        bool isVisibility = true;

        /// <summary>
        /// Starts false, so every handler except ResetChanged returns at once until
        /// OutPutStereoSyncChanged or ResetChanged sets it true. Handlers that write clear it while
        /// they run, so any command raised by their own property updates is ignored.
        /// </summary>
        public bool IsChanged { get; set; }
        public IEventAggregator Aggregator { get; }
        public EQModel EQParam { get => eQParam; set { eQParam = value; RaisePropertyChanged("EQParam"); } }

        OutPutModel _OutPutParameters;

        public OutPutModel OutPutParameters { get => _OutPutParameters; set { _OutPutParameters = value; RaisePropertyChanged(nameof(OutPutParameters)); } }
        public bool IsVisibility { get => isVisibility; set { isVisibility = value; RaisePropertyChanged("IsVisibility"); } }

        /// <summary>
        /// Every assignment also calls GQFTColor.SetPEQColor with the EQ model, so handlers set
        /// this before touching a band. It holds a 0-based band index, 100 from the low-cut
        /// handlers or 200 from the high-cut handler, and -1 initially.
        /// </summary>
        public int PEQ_N { get => pEQ_N; set { pEQ_N = value; GQFTColor.SetPEQColor(EQParam, value); RaisePropertyChanged("PEQ_N"); } }

        int pEQ_N = -1;


        /// <summary>
        /// Default band centre frequencies. The constructor uses the array length as the band
        /// count, and ResetChanged reads frequencies[i] for every band, so the band count and this
        /// array must stay the same length.
        /// </summary>
        public float[] frequencies = { 28.9f, 236, 4320 };
        private ISoundCaptureSerive soundCaptureSerive;
        bool isCapture;
        public bool IsCapture { get => isCapture; set { isCapture = value; RaisePropertyChanged(nameof(IsCapture)); } }



        /// <summary>
        /// Read from saved settings when the view model is built. UpdateControlRegion reads it
        /// again each time it runs, so a later saved value wins.
        /// </summary>
        bool spectrumOnOff = Settings.Default.SpectrumOnOff;

        public bool SpectrumOnOff
        {
            get => spectrumOnOff; set
            {
                spectrumOnOff = value; RaisePropertyChanged(nameof(SpectrumOnOff));
            }
        }

        public DelegateCommand OpenOrCloseSpectrumCommand { get; set; }
        public DelegateCommand<object> GainValueChangedCommand { get; set; }
        public DelegateCommand<object> VolChangedCommand { get; set; }
        public DelegateCommand<object> PhaseChangedCommand { get; set; }
        public DelegateCommand<object> PEQ_TChangedCommand { get; set; }
        public DelegateCommand<object> FreqValueChangedCommand { get; set; }
        public DelegateCommand<object> QValueChangedCommand { get; set; }
        public DelegateCommand ResetChangedCommand { get; set; }
        public DelegateCommand ByPassChangedCommand { get; set; }
        public DelegateCommand<object> MuteChangedCommand { get; set; }
        public DelegateCommand LTypeChangedCommand { get; set; }
        public DelegateCommand L_VALChangedCommand { get; set; }
        public DelegateCommand HTypeChangedCommand { get; set; }
        public DelegateCommand H_VALChangedCommand { get; set; }
        public DelegateCommand CaptureSpectrumCommand { get; set; }

        #region 构造函数
        public RecordingScoringViewModel(IEventAggregator Aggregator, ISoundCaptureSerive soundCaptureSerive)
        {
            this.Aggregator = Aggregator;
            this.soundCaptureSerive = soundCaptureSerive;
            OutPutParameters = new();
            // Creates one band per entry in frequencies, so this screen has three bands.
            EQParam = GlobalParameter.Instance.CreateEQParam(frequencies.Length, frequencies, 0, 0);
            // This name is the key published with UpdateChatViewEvent, given to the sound capture
            // service as ModuleName, and used to register UpdateControlRegion.
            EQParam.Name = "RecordingScoringView";
            // Any change to a band item publishes the screen name. This also fires during loads
            // and resets, which the IsChanged flag does not block.
            EQParam.GFQT.ItemChanged += (e, s) => Aggregator.GetEvent<UpdateChatViewEvent>().Publish(EQParam.Name);

            VolChangedCommand = new DelegateCommand<object>(VolChanged);
            PhaseChangedCommand = new DelegateCommand<object>(PhaseChanged);
            MuteChangedCommand = new DelegateCommand<object>(MuteChanged);
            GainValueChangedCommand = new DelegateCommand<object>(GainValueChanged);
            PEQ_TChangedCommand = new DelegateCommand<object>(PEQ_TChanged);

            FreqValueChangedCommand = new DelegateCommand<object>(FreqValueChanged);
            QValueChangedCommand = new DelegateCommand<object>(QValueChanged);
            LTypeChangedCommand = new DelegateCommand(LTypeChanged);
            L_VALChangedCommand = new DelegateCommand(L_VALChanged);
            HTypeChangedCommand = new DelegateCommand(HTypeChanged);
            H_VALChangedCommand = new DelegateCommand(H_VALChanged);
            ResetChangedCommand = new DelegateCommand(ResetChanged);
            ByPassChangedCommand = new DelegateCommand(ByPassChanged);

            CaptureSpectrumCommand = new DelegateCommand(CaptureSpectrum);
            OpenOrCloseSpectrumCommand = new DelegateCommand(OpenOrCloseSpectrum);
            // Registers UpdateControlRegion under this screen's name. Its call to
            // OutPutStereoSyncChanged is what first sets IsChanged to true, unless a reset happens
            // earlier.
            Extensions.UpdateControlRegion(Aggregator, UpdateControlRegion, EQParam.Name);

        }
        void CaptureSpectrum()
        {
            try
            {
                // Capture needs the spectrum switched on. Otherwise the capture toggle is cleared
                // and an error is shown.
                if (!SpectrumOnOff)
                {
                    IsCapture = false;
                    // Lang 0 selects the Chinese text and any other value selects English. Every
                    // message in this class follows the same pattern.
                    string text = NLogConfig.Lang == 0 ? "未打开频谱" : "Spectrum not opened.";
                    string title = NLogConfig.Lang == 0 ? "错误" : "Error";
                    MaterialMessageBox.ShowError(text, title);
                    return;
                }
                // If the service has not started, nothing happens and the saved capture flag is
                // left untouched.
                if (soundCaptureSerive.IsStart)
                {
                    // A true IsCapture pauses the running capture and a false one restarts it. The
                    // flag is then saved for UpdateControlRegion to read back.
                    if (IsCapture)
                    {
                        soundCaptureSerive.Pause();
                    }
                    else
                    {
                        soundCaptureSerive.ReStart();
                    }
                    Settings.Default.CaptureSpectrum = IsCapture;
                }
            }
            catch (Exception)
            {
                // Any exception from pausing or restarting is reported in a message box and not
                // rethrown.
                string text = NLogConfig.Lang == 0 ? "捕捉频谱出错" : "Error capturing spectrum.";
                string title = NLogConfig.Lang == 0 ? "错误" : "Error";
                _ = MaterialMessageBox.ShowError(text, title);
            }
        }

        void OpenOrCloseSpectrum()
        {
            try
            {
                if (SpectrumOnOff)
                {
                    // ModuleName is set before Start so the capture is tied to this screen's name.
                    soundCaptureSerive.ModuleName = EQParam.Name;
                    soundCaptureSerive.Start();
                }
                else
                {
                    // Closing the spectrum also clears the capture flag and saves it, so a later
                    // reopen starts without capture.
                    IsCapture = false;
                    soundCaptureSerive.Stop();
                    Settings.Default.CaptureSpectrum = IsCapture;
                }
                // Both branches save the switch and broadcast it to ShowSpectrumEvent subscribers.
                Settings.Default.SpectrumOnOff = SpectrumOnOff;
                Aggregator.GetEvent<ShowSpectrumEvent>().Publish(SpectrumOnOff);
            }
            catch (Exception)
            {
                // On any failure the switch is forced off and the off state is saved.
                // ShowSpectrumEvent is not published on this path.
                SpectrumOnOff = false;
                Settings.Default.SpectrumOnOff = false;
                string text = NLogConfig.Lang == 0 ? "找不到录音设备" : "Recording device not found.";
                string title = NLogConfig.Lang == 0 ? "错误" : "Error";
                _ = MaterialMessageBox.ShowError(text, title);
            }
        }
        /// <summary>
        /// EQ的G值改变
        /// </summary>
        /// <param name="num"></param>
        void GainValueChanged(object num)
        {
            if (num == null || !IsChanged)
            {
                return;
            }
            IsChanged = false;
            // The command parameter is a 1-based band number, so "1" becomes index 0. Text that is
            // not numeric makes Convert throw.
            PEQ_N = Convert.ToInt32(num.ToString()) - 1;
            // Snaps the gain to a 0.2 grid. For example, 3.37 / 0.2 = 16.85, which rounds to 17
            // and gives 3.4.
            EQParam.GFQT[PEQ_N].Gain = (float)(Math.Round(EQParam.GFQT[PEQ_N].Gain / 0.2) * 0.2);
            // Mirrors the value into shared slot 20, the same slot OutPutStereoSyncChanged reads
            // back.
            GlobalParameter.Instance.AllEQParam[20].GFQT[PEQ_N].Gain = EQParam.GFQT[PEQ_N].Gain;
            if (CommunicationFactory.communication.IsOnline)
            {
                // Sends gain as steps of 0.2 above -24. For example, 3.4 gives (3.4 + 24) / 0.2 =
                // 137, 0 gives 120 and -24 gives 0.
                ushort gainStep = (ushort)Math.Round((EQParam.GFQT[PEQ_N].Gain + 24f) / 0.2);
                // Each band takes five consecutive addresses, with gain at 19 + 5n. Bands 1, 2 and
                // 3 therefore write to 19, 24 and 29.
                byte mediaType = (byte)(19 + PEQ_N * 5);
                CommunicationFactory.communication.SendCommand(AudioChannels.RecordingScoring, mediaType, new ushort[1] { gainStep }, ReadWriteEnums.WriteCtl);
            }
            IsChanged = true;
        }
        /// <summary>
        /// EQ的Q值改变
        /// </summary>
        /// <param name="obj"></param>
        void QValueChanged(object obj)
        {
            if (obj == null || !IsChanged)
            {
                return;
            }
            IsChanged = false;
            PEQ_N = Convert.ToInt32(obj.ToString()) - 1;

            byte mediaType;
            // Types 0 and 1 keep their width in QValue at address 20 + 5n. Other types keep it in
            // SValue at 21 + 5n, while the view edits both through QValue.
            if (EQParam.GFQT[PEQ_N].PEQ_T == 0 || EQParam.GFQT[PEQ_N].PEQ_T == 1)
            {
                mediaType = (byte)(20 + PEQ_N * 5);
                GlobalParameter.Instance.AllEQParam[20].GFQT[PEQ_N].QValue = EQParam.GFQT[PEQ_N].QValue;
            }
            else
            {
                if (EQParam.GFQT[PEQ_N].QValue >= 2)
                {
                    // For the other types the width is capped at 2. For example, band 3 with type
                    // 2 and a width of 3.5 stores 2 and writes address 21 + 10 = 31.
                    EQParam.GFQT[PEQ_N].QValue = 2;
                }

                mediaType = (byte)(21 + PEQ_N * 5);
                GlobalParameter.Instance.AllEQParam[20].GFQT[PEQ_N].SValue = EQParam.GFQT[PEQ_N].QValue;
            }
            if (CommunicationFactory.communication.IsOnline)
            {
                // The device receives the index that FindClosestIndex returns for the width in
                // ValuesTab.EQ_QTab, not the width itself.
                ushort index = (ushort)GlobalParameter.Instance.FindClosestIndex(EQParam.GFQT[PEQ_N].QValue, ValuesTab.EQ_QTab);
                CommunicationFactory.communication.SendCommand(AudioChannels.RecordingScoring, mediaType, new ushort[1] { index }, ReadWriteEnums.WriteCtl);
            }
            IsChanged = true;
        }
        /// <summary>
        /// EQ频率改变
        /// </summary>
        /// <param name="obj"></param>
        void FreqValueChanged(object obj)
        {
            if (obj == null || !IsChanged)
            {
                return;
            }

            // Unlike the gain and Q handlers, this one leaves IsChanged set while it runs.
            PEQ_N = Convert.ToInt32(obj.ToString()) - 1;
            GlobalParameter.Instance.AllEQParam[20].GFQT[PEQ_N].Freq = EQParam.GFQT[PEQ_N].Freq;
            if (CommunicationFactory.communication.IsOnline)
            {
                // Frequency sits at address 18 + 5n, and the value sent is its index in
                // ValuesTab.FreqTable.
                byte mediaType = (byte)(18 + PEQ_N * 5);
                ushort index = (ushort)GlobalParameter.Instance.FindClosestIndex(EQParam.GFQT[PEQ_N].Freq, ValuesTab.FreqTable);
                CommunicationFactory.communication.SendCommand(AudioChannels.RecordingScoring, mediaType,new ushort[1] { index }, ReadWriteEnums.WriteCtl);
            }
        }
        /// <summary>
        /// EQ类型改变
        /// </summary>
        /// <param name="obj"></param>
        void PEQ_TChanged(object obj)
        {
            if (obj == null || !IsChanged)
            {
                return;
            }
            PEQ_N = Convert.ToInt32(obj.ToString()) - 1;
            GlobalParameter.Instance.AllEQParam[20].GFQT[PEQ_N].PEQ_T = EQParam.GFQT[PEQ_N].PEQ_T;
            // After a type change the view's QValue is reloaded from the stored field that matches
            // the new type. Types 2 and 3 read SValue and the rest read QValue, so each type keeps
            // its own width.
            if (EQParam.GFQT[PEQ_N].PEQ_T == 3 || EQParam.GFQT[PEQ_N].PEQ_T == 2)
            {
                EQParam.GFQT[PEQ_N].QValue = GlobalParameter.Instance.AllEQParam[20].GFQT[PEQ_N].SValue;
            }
            else
            {
                EQParam.GFQT[PEQ_N].QValue = GlobalParameter.Instance.AllEQParam[20].GFQT[PEQ_N].QValue;
            }

            if (CommunicationFactory.communication.IsOnline)
            {
                // Type sits at address 17 + 5n and is sent as its raw number.
                byte mediaType = (byte)(17 + PEQ_N * 5);
                ushort type = (ushort)(EQParam.GFQT[PEQ_N].PEQ_T);
                CommunicationFactory.communication.SendCommand(AudioChannels.RecordingScoring, mediaType, new ushort[1] { type }, ReadWriteEnums.WriteCtl);
            }
        }
        /// <summary>
        /// EQ高频拐点频点选择
        /// </summary>
        void H_VALChanged()
        {
            if (!IsChanged) return;
            // 200 marks the high-cut filter when it is passed to SetPEQColor in place of a band
            // index.
            PEQ_N = 200;
            Aggregator.GetEvent<UpdateChatViewEvent>().Publish(EQParam.Name);
            GlobalParameter.Instance.AllEQParam[20].H_VAL = EQParam.H_VAL;
            if (CommunicationFactory.communication.IsOnline)
            {
                // The high-cut frequency goes to address 15 as its index in ValuesTab.FreqTable.
                int index = GlobalParameter.Instance.FindClosestIndex(EQParam.H_VAL, ValuesTab.FreqTable);
                CommunicationFactory.communication.SendCommand(AudioChannels.RecordingScoring, (byte)15, new ushort[1] { (ushort)index }, ReadWriteEnums.WriteCtl);
            }
        }
        /// <summary>
        /// EQ高频拐点类型选择
        /// </summary>
        void HTypeChanged()
        {
            if (!IsChanged) return;
            Aggregator.GetEvent<UpdateChatViewEvent>().Publish(EQParam.Name);
            GlobalParameter.Instance.AllEQParam[20].HType = EQParam.HType;
            if (CommunicationFactory.communication.IsOnline)
            {
                // The high-cut type goes to address 14. PEQ_N is left as it was here.
                CommunicationFactory.communication.SendCommand(AudioChannels.RecordingScoring, (byte)14, new ushort[1] { (ushort)EQParam.HType }, ReadWriteEnums.WriteCtl);
            }
        }
        /// <summary>
        /// EQ低频拐点频点选择
        /// </summary>
        void L_VALChanged()
        {
            if (!IsChanged) return;
            // 100 marks the low-cut filter when it is passed to SetPEQColor, as in LTypeChanged.
            PEQ_N = 100;

            Aggregator.GetEvent<UpdateChatViewEvent>().Publish(EQParam.Name);
            GlobalParameter.Instance.AllEQParam[20].L_VAL = EQParam.L_VAL;
            if (CommunicationFactory.communication.IsOnline)
            {
                // The low-cut frequency goes to address 13 as its index in ValuesTab.FreqTable.
                int index = GlobalParameter.Instance.FindClosestIndex(EQParam.L_VAL, ValuesTab.FreqTable);
                CommunicationFactory.communication.SendCommand(AudioChannels.RecordingScoring, (byte)13, new ushort[1] { (ushort)index }, ReadWriteEnums.WriteCtl);
            }
        }
        /// <summary>
        /// EQ低频拐点类型选择
        /// </summary>
        void LTypeChanged()
        {
            if (!IsChanged) return;
            PEQ_N = 100;

            Aggregator.GetEvent<UpdateChatViewEvent>().Publish(EQParam.Name);
            GlobalParameter.Instance.AllEQParam[20].LType = EQParam.LType;
            if (CommunicationFactory.communication.IsOnline)
            {
                // The low-cut type goes to address 12.
                CommunicationFactory.communication.SendCommand(AudioChannels.RecordingScoring, (byte)12, new ushort[1] { (ushort)EQParam.LType }, ReadWriteEnums.WriteCtl);
            }
        }
        /// <summary>
        /// EQBypass选择
        /// </summary>
        void ByPassChanged()
        {
            if (!IsChanged) return;

            Aggregator.GetEvent<UpdateChatViewEvent>().Publish(EQParam.Name);
            // The bypass flag is stored and sent to address 16 as 1 when set and 0 when not.
            GlobalParameter.Instance.AllEQParam[20].ByBass = EQParam.ByBass;
            if (CommunicationFactory.communication.IsOnline)
            {
                CommunicationFactory.communication.SendCommand(AudioChannels.RecordingScoring, (byte)16, new ushort[1] { (ushort)(EQParam.ByBass ? 1 : 0) }, ReadWriteEnums.WriteCtl);
            }
        }
        /// <summary>
        /// EQ恢复默认
        /// </summary>
        void ResetChanged()
        {
            // Cleared so that handlers reached by the property writes in the loop below return
            // early and send nothing per band.
            IsChanged = false;
            GlobalParameter.Instance.AllEQParam[20].ByBass = EQParam.ByBass;
            // Every band goes back to a width of 1 for both Q and S, gain 0, type 1 and its
            // default frequency. The view model and the shared slot 20 are updated together, so a
            // later reload shows the same defaults.
            for (int i = 0; i < EQParam.AmountOfDot; i++)
            {
                EQParam.GFQT[i].QValue = 1f;
                EQParam.GFQT[i].SValue = 1f;
                EQParam.GFQT[i].Gain = 0f;
                EQParam.GFQT[i].PEQ_T = 1;

                EQParam.GFQT[i].Freq = frequencies[i];

                GlobalParameter.Instance.AllEQParam[20].GFQT[i].QValue = 1f;
                GlobalParameter.Instance.AllEQParam[20].GFQT[i].SValue = 1;
                GlobalParameter.Instance.AllEQParam[20].GFQT[i].Gain = 0f;
                GlobalParameter.Instance.AllEQParam[20].GFQT[i].PEQ_T = 1;
                GlobalParameter.Instance.AllEQParam[20].GFQT[i].Freq = frequencies[i];
            }
            if (CommunicationFactory.communication.IsOnline)
            {
                byte tagChannel = 14;

                // The device gets one command on AudioChannels.EqualizerReset, address 14, value
                // 1, instead of per-band writes. The cut filters and bypass are not touched here.
                CommunicationFactory.communication.SendCommand(AudioChannels.EqualizerReset, tagChannel, new ushort[1] { 1 }, ReadWriteEnums.WriteCtl);
            }
            // Set true whatever its earlier value was, so a reset also enables the other handlers.
            IsChanged = true;
        }

        /// <summary>
        /// 静音/取消静音
        /// </summary>
        /// <param name="obj"></param>
        void MuteChanged(object obj)
        {
            if (!IsChanged)
            {
                return;
            }
            // The command parameter names the control. Only "LMute" (address 10) and "RMute"
            // (address 11) are matched.
            string text = obj.ToString();
            byte channel = 0;
            ushort param = 0;
            switch (text)
            {
                case "LMute":
                    // Output settings live in shared slot 12. OutPutStereoSyncChanged reaches the
                    // same slot as 20 - 8.
                    GlobalParameter.Instance.OutPutParameters[12].LMute = OutPutParameters.LMute;
                    channel = 10;
                    param = OutPutParameters.LMute;
                    break;
                case "RMute":
                    GlobalParameter.Instance.OutPutParameters[12].RMute = OutPutParameters.RMute;
                    channel = 11;
                    param = OutPutParameters.RMute;
                    break;
            }
            if (CommunicationFactory.communication.IsOnline)
            {
                CommunicationFactory.communication.SendCommand(AudioChannels.RecordingScoring, channel, new ushort[1] { param }, ReadWriteEnums.WriteCtl);
            }
        }
        void UpdateControlRegion(MenuModel model)
        {
            // Restores the spectrum switch and capture flag that OpenOrCloseSpectrum and
            // CaptureSpectrum saved.
            SpectrumOnOff = Settings.Default.SpectrumOnOff;
            if (SpectrumOnOff)
            {
                // The capture is pointed at this screen only when the spectrum is on. Starting it
                // is left to OpenOrCloseSpectrum.
                soundCaptureSerive.ModuleName = EQParam.Name;
            }
            IsCapture = Settings.Default.CaptureSpectrum;

            OutPutStereoSyncChanged();

        }

        /// <summary>
        /// 输出立体声同步状态改变
        /// </summary>
        void OutPutStereoSyncChanged()
        {
            // While values are loaded, any command raised by the property writes returns at its
            // IsChanged check, so nothing is stored or sent.
            IsChanged = false;

            int index = 20;
            for (int i = 0; i < EQParam.AmountOfDot; i++)
            {
                // Stops early if the shared model holds fewer bands than this screen.
                if (i >= GlobalParameter.Instance.AllEQParam[index].AmountOfDot)
                {
                    break;
                }
                EQParam.GFQT[i].PEQ_T = GlobalParameter.Instance.AllEQParam[index].GFQT[i].PEQ_T;
                // The same type rule as PEQ_TChanged applies: types 2 and 3 show SValue in QValue
                // and the rest show QValue.
                if (EQParam.GFQT[i].PEQ_T == 3 || EQParam.GFQT[i].PEQ_T == 2)
                {
                    EQParam.GFQT[i].QValue = GlobalParameter.Instance.AllEQParam[index].GFQT[i].SValue;
                }
                else
                {
                    EQParam.GFQT[i].QValue = GlobalParameter.Instance.AllEQParam[index].GFQT[i].QValue;
                }
                EQParam.GFQT[i].Gain = GlobalParameter.Instance.AllEQParam[index].GFQT[i].Gain;
                EQParam.GFQT[i].Freq = GlobalParameter.Instance.AllEQParam[index].GFQT[i].Freq;
            }

            EQParam.H_VAL = GlobalParameter.Instance.AllEQParam[index].H_VAL;
            EQParam.HType = GlobalParameter.Instance.AllEQParam[index].HType;
            EQParam.L_VAL = GlobalParameter.Instance.AllEQParam[index].L_VAL;
            EQParam.LType = GlobalParameter.Instance.AllEQParam[index].LType;
            EQParam.ByBass = GlobalParameter.Instance.AllEQParam[index].ByBass;

            // Copies the output settings from slot 20 - 8 = 12, the slot that the volume, phase
            // and mute handlers write.
            GlobalParameter.Instance.CopyPropertiesIgnoringAttribute(GlobalParameter.Instance.OutPutParameters[index - 8], OutPutParameters);

            IsChanged = true;
        }

        /// <summary>
        /// 相位改变
        /// </summary>
        /// <param name="obj"></param>
        void PhaseChanged(object obj)
        {
            if (!IsChanged)
            {
                return;
            }
            string text = obj.ToString();
            byte channel = 0;
            ushort param = 0;
            // Phase addresses are odd (1, 3, 5, 7, 9), each one above its source's volume address
            // in VolChanged. The phase value is cast to ushort.
            switch (text)
            {
                case "Music":
                    GlobalParameter.Instance.OutPutParameters[12].MusicPhase = OutPutParameters.MusicPhase;
                    channel = 1;
                    param = (ushort)OutPutParameters.MusicPhase;
                    break;
                case "Mic":
                    GlobalParameter.Instance.OutPutParameters[12].DirectSoundPhase = OutPutParameters.DirectSoundPhase;
                    channel = 3;
                    param = (ushort)OutPutParameters.DirectSoundPhase;
                    break;
                case "EchoA":
                    GlobalParameter.Instance.OutPutParameters[12].EchoAPhase = OutPutParameters.EchoAPhase;
                    channel = 5;
                    param = (ushort)OutPutParameters.EchoAPhase;
                    break;
                case "EchoB":
                    GlobalParameter.Instance.OutPutParameters[12].EchoBPhase = OutPutParameters.EchoBPhase;
                    channel = 7;
                    param = (ushort)OutPutParameters.EchoBPhase;
                    break;
                case "Reverb":
                    GlobalParameter.Instance.OutPutParameters[12].ReverbPhase = OutPutParameters.ReverbPhase;
                    channel = 9;
                    param = (ushort)OutPutParameters.ReverbPhase;
                    break;
            }
            if (CommunicationFactory.communication.IsOnline)
            {
                CommunicationFactory.communication.SendCommand(AudioChannels.RecordingScoring, channel, new ushort[1] { param }, ReadWriteEnums.WriteCtl);
            }
        }
        /// <summary>
        /// 音量改变
        /// </summary>
        /// <param name="obj"></param>
        void VolChanged(object obj)
        {
            if (!IsChanged)
            {
                return;
            }
            // Unlike PhaseChanged and MuteChanged, this handler clears IsChanged while it stores
            // and sends, then sets it again.
            IsChanged = false;
            string text = obj.ToString();
            byte channel = 0;
            ushort param = 0;
            // Volume addresses are even: 0 for music, 2 for mic, 4 for EchoA, 6 for EchoB and 8
            // for reverb.
            switch (text)
            {
                case "Music":
                    GlobalParameter.Instance.OutPutParameters[12].MusicVolume = OutPutParameters.MusicVolume;
                    channel = 0;
                    param = OutPutParameters.MusicVolume;
                    break;
                case "Mic":
                    GlobalParameter.Instance.OutPutParameters[12].DirectSoundVolume = OutPutParameters.DirectSoundVolume;
                    channel = 2;
                    param = OutPutParameters.DirectSoundVolume;
                    break;
                case "EchoA":
                    GlobalParameter.Instance.OutPutParameters[12].EchoAVolume = OutPutParameters.EchoAVolume;
                    channel = 4;
                    param = OutPutParameters.EchoAVolume;
                    break;
                case "EchoB":
                    GlobalParameter.Instance.OutPutParameters[12].EchoBVolume = OutPutParameters.EchoBVolume;
                    channel = 6;
                    param = OutPutParameters.EchoBVolume;
                    break;
                case "Reverb":
                    GlobalParameter.Instance.OutPutParameters[12].ReverbVolume = OutPutParameters.ReverbVolume;
                    channel = 8;
                    param = OutPutParameters.ReverbVolume;
                    break;
            }
            if (CommunicationFactory.communication.IsOnline)
            {
                CommunicationFactory.communication.SendCommand(AudioChannels.RecordingScoring, channel, new ushort[1] { param }, ReadWriteEnums.WriteCtl);
            }
            IsChanged = true;
        }
        #endregion
    }
}
