/*
 * Edits the microphone equaliser and dynamics settings and pushes each change to the connected
 * device. Each edit follows the same path: a command handler reads the value the view has already
 * written into EQParam or MicrophoneParameters, copies it into the shared GlobalParameter store,
 * and sends one write command when the link is online. When MicStereoSync is zero, every edit is
 * written to both channels: EQ slots 3 and 4 and microphone entries 0 and 1. Otherwise only the
 * channel chosen by MicMode is written. The IsChanged flag makes handlers do nothing while the
 * class reloads or rounds values itself. A capture service drives the optional spectrum display.
 */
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
using System;
using System.Windows;

namespace BlankApp.ViewModels
{
    /// <summary>
    /// A single instance serves both microphone channels. EQParam and MicrophoneParameters are
    /// working copies shown on screen, and UpdateData refills them from GlobalParameter whenever
    /// the channel or link state changes.
    /// </summary>
    public class MicViewModel : BindableBase
    {
        /// <summary>
        /// Selects the channel being edited: 0 maps to EQ slot 3 and device target 3, and 1 maps to
        /// slot 4 and target 4. It also indexes the MicrophoneParameters list directly, so only 0
        /// and 1 are meaningful.
        /// </summary>
        private int micMode;

        public int MicMode
        {
            get { return micMode; }
            set
            {
                micMode = value;
                RaisePropertyChanged(nameof(MicMode));
            }
        }
        /// <summary>
        /// Guard flag that every change handler checks first; while it is false a handler returns
        /// without storing or sending anything. UpdateData, UpdateControlRegion, ResetChanged and
        /// the gain and Q handlers clear it while they change bound values themselves and set it
        /// again when done.
        /// </summary>
        public bool IsChanged { get; set; }

        public IEventAggregator Aggregator { get; }

        /// <summary>
        /// Index of the selected band: -1 means none, 0 to 19 is a band, and 100 or 200 is set by
        /// the low and high filter handlers.
        /// </summary>
        private int pEQ_N = -1;
        /// <summary>
        /// 当前参数通道
        /// </summary>
        public int CurrentChannal { get; set; } = -1;
        private EQModel eQParam;
        private ISoundCaptureSerive soundCaptureSerive;
        private bool enabledEMicMode;
        private int _EQType;
        /// <summary>
        /// Starts from the saved user setting, so the spectrum toggle shows its last state before
        /// any command runs.
        /// </summary>
        private bool spectrumOnOff = Settings.Default.SpectrumOnOff;
        private bool isCapture;
        private GFQModel selectedItem;
        private MicrophoneModel _MicrophoneParameters;

        public EQModel EQParam
        {
            get { return eQParam; }
            set
            {
                eQParam = value;
                RaisePropertyChanged(nameof(EQParam));
            }
        }

        public bool EnabledEMicMode
        {
            get { return enabledEMicMode; }
            set
            {
                enabledEMicMode = value;
                RaisePropertyChanged(nameof(EnabledEMicMode));
            }
        }
        /// <summary>
        /// 数学EQT对应数值表
        ///  EQ_1_10=0,
        ///  EQ_11_20=1
        /// </summary>
        public int EQType
        {
            get { return _EQType; }
            set
            {
                _EQType = value;
                RaisePropertyChanged(nameof(EQType));
            }
        }
        /// <summary>
        /// Setting this also selects the matching band item and switches the visible page through
        /// SelectedToItem, so handlers assign it before touching GFQT[PEQ_N].
        /// </summary>
        public int PEQ_N
        {
            get { return pEQ_N; }
            set
            {
                pEQ_N = value;
                SelectedToItem();
                RaisePropertyChanged(nameof(PEQ_N));
            }
        }
        public bool IsCapture
        {
            get { return isCapture; }
            set
            {
                isCapture = value;
                RaisePropertyChanged(nameof(IsCapture));
            }
        }
        public GFQModel SelectedItem
        {
            get { return selectedItem; }
            set
            {
                selectedItem = value;
                RaisePropertyChanged(nameof(SelectedItem));
            }
        }
        public bool SpectrumOnOff
        {
            get
            {
                return spectrumOnOff;
            }
            set { spectrumOnOff = value; RaisePropertyChanged(nameof(SpectrumOnOff)); }
        }
        public DelegateCommand OpenOrCloseSpectrumCommand { get; set; } = null;
        public DelegateCommand MicModeChangedCommand { get; set; }
        public DelegateCommand<object> GainValueChangedCommand { get; set; }
        public DelegateCommand<object> PEQ_TChangedCommand { get; set; }
        public DelegateCommand<object> FreqValueChangedCommand { get; set; }
        public DelegateCommand<object> QValueChangedCommand { get; set; }
        public DelegateCommand LTypeChangedCommand { get; set; }
        public DelegateCommand L_VALChangedCommand { get; set; }
        public DelegateCommand HTypeChangedCommand { get; set; }
        public DelegateCommand H_VALChangedCommand { get; set; }
        public DelegateCommand ResetChangedCommand { get; set; }
        public DelegateCommand ByPassChangedCommand { get; set; }
        public DelegateCommand HowlingSuppressionChangedCommand { get; set; }
        public DelegateCommand NoiseGateThresholdLevelChangedCommand { get; set; }
        public DelegateCommand StartTimeChangedCommand { get; set; }
        public DelegateCommand StartupLevelChangedCommand { get; set; }
        public DelegateCommand RealseTimeChangedCommand { get; set; }
        public DelegateCommand DynamicRatioChangedCommand { get; set; }
        public DelegateCommand MicStereoSyncCommand { get; set; } = null;
        public DelegateCommand MicInputGainChangedCommand { get; set; } = null;
        public DelegateCommand CaptureSpectrumCommand { get; set; } = null;
        public DelegateCommand<object> EQChangedCommand { get; set; }



        public MicrophoneModel MicrophoneParameters
        {
            get { return _MicrophoneParameters; }
            set { _MicrophoneParameters = value; RaisePropertyChanged(nameof(MicrophoneParameters)); }
        }

        /// <summary>
        /// Builds a 20-band working EQ and wires every command. IsChanged is set true only as the
        /// last step, so no handler acts during construction.
        /// </summary>
        public MicViewModel(IEventAggregator Aggregator, ISoundCaptureSerive soundCaptureSerive)
        {
            this.Aggregator = Aggregator;
            this.soundCaptureSerive = soundCaptureSerive;
            MicrophoneParameters = new MicrophoneModel();
            // Creates 20 bands seeded from the shared default frequency list. ResetChanged later
            // uses the same list to restore each band's frequency.
            EQParam = GlobalParameter.Instance.CreateEQParam(20, GlobalParameter.Instance.frequencies, 2, 2);
            EQParam.Name = "MicView";
            // Any band item change publishes the EQ name "MicView", so listeners keyed on that
            // name can refresh whatever they draw from this EQ.
            EQParam.GFQT.ItemChanged += (e, s) =>
            {
                Aggregator.GetEvent<UpdateChatViewEvent>().Publish(EQParam.Name);
            };
            HowlingSuppressionChangedCommand = new DelegateCommand(HowlingSuppressionChanged);
            NoiseGateThresholdLevelChangedCommand = new DelegateCommand(NoiseGateThresholdLevelChanged);
            ResetChangedCommand = new DelegateCommand(ResetChanged);
            ByPassChangedCommand = new DelegateCommand(ByPassChanged);
            StartTimeChangedCommand = new DelegateCommand(StartTimeChanged);
            StartupLevelChangedCommand = new DelegateCommand(StartupLevelChanged);
            RealseTimeChangedCommand = new DelegateCommand(RealseTimeChanged);
            DynamicRatioChangedCommand = new DelegateCommand(DynamicRatioChanged);
            GainValueChangedCommand = new DelegateCommand<object>(GainValueChanged);
            PEQ_TChangedCommand = new DelegateCommand<object>(PEQ_TChanged);
            FreqValueChangedCommand = new DelegateCommand<object>(FreqValueChanged);
            QValueChangedCommand = new DelegateCommand<object>(QValueChanged);
            EQChangedCommand = new DelegateCommand<object>(EQChanged);
            LTypeChangedCommand = new DelegateCommand(LTypeChanged);
            L_VALChangedCommand = new DelegateCommand(L_VALChanged);
            HTypeChangedCommand = new DelegateCommand(HTypeChanged);
            H_VALChangedCommand = new DelegateCommand(H_VALChanged);
            MicStereoSyncCommand = new DelegateCommand(MicStereoSync);
            MicInputGainChangedCommand = new DelegateCommand(MicInputGainChanged);
            CaptureSpectrumCommand = new DelegateCommand(CaptureSpectrum);
            OpenOrCloseSpectrumCommand = new DelegateCommand(OpenOrCloseSpectrum);
            // Switching MicMode reloads the screen from the shared store, the same refresh the
            // aggregator triggers for the "MICView" region.
            MicModeChangedCommand = new DelegateCommand(() => { UpdateControlRegion(null); });
            // Hands UpdateControlRegion to the aggregator under the key "MICView", so outside code
            // can ask this view to reload.
            Aggregator.UpdateControlRegion(UpdateControlRegion, "MICView");
            IsChanged = true;
        }

        /// <summary>
        /// Shows one page of ten bands. "EQ_11_20" makes indices 10 to 19 visible and hides 0 to 9;
        /// any other string shows the first ten. The argument is cast straight to string, so a
        /// non-string value throws.
        /// </summary>
        private void EQChanged(object obj)
        {
            var _s = (string)obj;
            if (_s == "EQ_11_20")
            {
                EQType = 1;
                for (int i = 0; i < EQParam.AmountOfDot; i++)
                {
                    EQParam.GFQT[i].EQVisibility = (i >= 10) ? Visibility.Visible : Visibility.Hidden;
                }
            }
            else
            {
                EQType = 0;
                for (int i = 0; i < EQParam.AmountOfDot; i++)
                {
                    EQParam.GFQT[i].EQVisibility = (i >= 10) ? Visibility.Hidden : Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Keeps SelectedItem and the visible page in step with PEQ_N. For example, PEQ_N 12
        /// selects GFQT[12] and shows bands 11 to 20.
        /// </summary>
        private void SelectedToItem()
        {
            // The bound below 100 skips the filter markers 100 and 200 and the initial -1, so
            // filter edits leave the selected band and page unchanged.
            if (EQParam != null && PEQ_N >= 0 && PEQ_N < 100)
            {
                SelectedItem = EQParam.GFQT[pEQ_N];
                if (PEQ_N >= 10)
                {
                    EQChanged("EQ_11_20");
                }
                else
                {
                    EQChanged("EQ_1_10");
                }
            }

        }

        /// <summary>
        /// Reloads the whole screen from GlobalParameter. The link flag is read from microphone
        /// entry 0, the only entry MicStereoSync() writes it to. IsChanged stays false throughout,
        /// so the property changes made here are not stored or sent again.
        /// </summary>
        private void UpdateControlRegion(MenuModel obj)
        {
            IsChanged = false;
            MicrophoneParameters.MicStereoSync = GlobalParameter.Instance.MicrophoneParameters[0].MicStereoSync;
            // A non-zero flag is replaced by MicMode + 1, so MicMode 0 gives 1 and MicMode 1 gives
            // 2. Only zero versus non-zero matters to the handlers. EnabledEMicMode is true only
            // when the channels are separate.
            if (MicrophoneParameters.MicStereoSync != 0)
            {
                MicrophoneParameters.MicStereoSync = MicMode + 1;
                EnabledEMicMode = true;
            }
            else
            {
                EnabledEMicMode = false;
            }

            UpdateData();

            // UpdateData copies EQVisibility from the stored channel, which can differ from the
            // page chosen here. This step reapplies the page that EQType records.
            if (EQType == 1)
            {
                for (int i = 0; i < EQParam.AmountOfDot; i++)
                {
                    EQParam.GFQT[i].EQVisibility = (i >= 10) ? Visibility.Visible : Visibility.Hidden;
                }
            }
            else if (EQType == 0)
            {
                for (int i = 0; i < EQParam.AmountOfDot; i++)
                {
                    EQParam.GFQT[i].EQVisibility = (i >= 10) ? Visibility.Hidden : Visibility.Visible;
                }
            }
            IsChanged = true;
        }

        /// <summary>
        /// Pauses or resumes the running capture. IsCapture true pauses it, and false restarts it.
        /// If the spectrum is off, IsCapture is forced to false and an error is shown instead.
        /// </summary>
        private void CaptureSpectrum()
        {
            try
            {
                if (!SpectrumOnOff)
                {
                    IsCapture = false;
                    // NLogConfig.Lang 0 picks the Chinese message text; any other value picks
                    // English. The same choice is used for every message in this class.
                    string s = NLogConfig.Lang == 0 ? "未打开频谱" : "Spectrum not opened.";
                    string str = NLogConfig.Lang == 0 ? "错误" : "Error";
                    MaterialMessageBox.ShowError(s, str, false);
                    return;
                }
                // Only acts when the capture service has started. Otherwise nothing happens and
                // the saved setting is left as it was.
                if (soundCaptureSerive.IsStart)
                {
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
                string s = NLogConfig.Lang == 0 ? "捕捉频谱出错" : "Error capturing spectrum.";
                string str = NLogConfig.Lang == 0 ? "错误" : "Error";
                MaterialMessageBox.ShowError(s, str, false);
            }
        }
        /// <summary>
        /// Starts or stops the capture service to match SpectrumOnOff, which the view has already
        /// toggled. It saves the new state and publishes it through ShowSpectrumEvent.
        /// </summary>
        private void OpenOrCloseSpectrum()
        {
            try
            {
                if (SpectrumOnOff)
                {
                    // Tags the capture with this view's EQ name before starting, the same name its
                    // band changes are published under.
                    soundCaptureSerive.ModuleName = EQParam.Name;
                    soundCaptureSerive.Start();
                }
                else
                {
                    // Turning the spectrum off also clears the capture state, so CaptureSpectrum
                    // later starts from "not capturing".
                    IsCapture = false;
                    soundCaptureSerive.Stop();
                    Settings.Default.CaptureSpectrum = IsCapture;
                }
                Settings.Default.SpectrumOnOff = SpectrumOnOff;
                Aggregator.GetEvent<ShowSpectrumEvent>().Publish(SpectrumOnOff);
            }
            catch (Exception)
            {

                // On a failed start or stop the toggle and its saved setting are turned back off,
                // and a "recording device not found" error is shown. ShowSpectrumEvent is not
                // published on this path.
                SpectrumOnOff = false;
                Settings.Default.SpectrumOnOff = false;
                string s = NLogConfig.Lang == 0 ? "找不到录音设备" : "Recording device not found.";
                string str = NLogConfig.Lang == 0 ? "错误" : "Error";
                MaterialMessageBox.ShowError(s, str, false);
            }
        }

        /// <summary>
        /// Handles a gain edit for a band. The argument is the 1-based band number, so "3" selects
        /// PEQ_N 2.
        /// </summary>
        private void GainValueChanged(object num)
        {
            if (num == null)
                return;
            // IsChanged is cleared for the whole method because the rounding below writes back
            // into the bound gain, and the flag keeps any handler that fires during the write from
            // acting.
            if (!IsChanged) return;
            IsChanged = false;
            PEQ_N = Convert.ToInt32(num.ToString()) - 1;
            // Snaps the gain to 0.2 dB steps using Math.Round's default midpoint-to-even rule. For
            // example, 3.37 / 0.2 = 16.85 rounds to 17, giving 3.4.
            EQParam.GFQT[PEQ_N].Gain = (float)(Math.Round(EQParam.GFQT[PEQ_N].Gain / 0.2) * 0.2);
           
            // Separate channels update only the slot for MicMode (3 or 4). Linked channels write
            // the same gain into both slots so they stay identical.
            if (MicrophoneParameters.MicStereoSync != 0)
            {

                byte tagChannel = (byte)((MicMode == 1) ? 4 : 3);
                GlobalParameter.Instance.AllEQParam[tagChannel].GFQT[PEQ_N].Gain = EQParam.GFQT[PEQ_N].Gain;
            }
            else
            {
                GlobalParameter.Instance.AllEQParam[3].GFQT[PEQ_N].Gain = this.EQParam.GFQT[PEQ_N].Gain;
                GlobalParameter.Instance.AllEQParam[4].GFQT[PEQ_N].Gain = this.EQParam.GFQT[PEQ_N].Gain;

            }
            if (CommunicationFactory.communication.IsOnline)
            {
                // Encodes the gain as a count of 0.2 steps above -24. For example, -3.4 gives
                // (20.6 / 0.2) = 103, and -24 gives 0.
                ushort gainStep = (ushort)Math.Round((EQParam.GFQT[PEQ_N].Gain + 24.0f) / 0.2);
                byte tagChannel = (byte)((MicMode == 1) ? 4 : 3);
                // Each band owns five consecutive parameter ids starting at 15 + 5 × band index,
                // and gain is the third. For example, band 3 (PEQ_N 2) gives 17 + 10 = 27.
                byte mediaType = (byte)(17 + PEQ_N * 5);
                CommunicationFactory.communication.SendCommand(tagChannel, mediaType, new ushort[1] { gainStep }, ReadWriteEnums.WriteCtl);
            }
            IsChanged = true;
        }

     

        /// <summary>
        /// Handles an edit to the band's width value. The same QValue field stands for Q when the
        /// band type is 0 or 1 and for SValue otherwise, so the type decides which stored field and
        /// which parameter id receive it.
        /// </summary>
        private void QValueChanged(object obj)
        {
            if (obj == null) return;
            if (!IsChanged) return;
            IsChanged = false;
            PEQ_N = Convert.ToInt32(obj.ToString()) - 1;
            byte mediaType;
            // For types 0 and 1 the value is stored as QValue and sent with id 18 + 5n. For
            // example, band 1 uses 18.
            if (EQParam.GFQT[PEQ_N].PEQ_T == 0 || EQParam.GFQT[PEQ_N].PEQ_T == 1)
            {
                 
                if (MicrophoneParameters.MicStereoSync != 0)
                {
                    byte tagChannel = (byte)((MicMode == 1) ? 4 : 3);
                    GlobalParameter.Instance.AllEQParam[tagChannel].GFQT[PEQ_N].QValue = EQParam.GFQT[PEQ_N].QValue;
                }
                else
                {
                    GlobalParameter.Instance.AllEQParam[3].GFQT[PEQ_N].QValue = EQParam.GFQT[PEQ_N].QValue;
                    GlobalParameter.Instance.AllEQParam[4].GFQT[PEQ_N].QValue = EQParam.GFQT[PEQ_N].QValue;

                }
                mediaType = (byte)(18 + PEQ_N * 5);
            }
            else
            {
                // For the other types the value is capped at 2.0 and saved as SValue, with id 19 +
                // 5n. For example, an entry of 3.5 is written back as 2.0 before it is stored or
                // sent.
                if (EQParam.GFQT[PEQ_N].QValue >= 2.0f)
                {
                    EQParam.GFQT[PEQ_N].QValue = 2.0f;
                }
                
                if (MicrophoneParameters.MicStereoSync != 0)
                {
                    byte tagChannel = (byte)((MicMode == 1) ? 4 : 3);
                    GlobalParameter.Instance.AllEQParam[tagChannel].GFQT[PEQ_N].SValue = EQParam.GFQT[PEQ_N].QValue;

                }
                else
                {
                    GlobalParameter.Instance.AllEQParam[3].GFQT[PEQ_N].SValue = EQParam.GFQT[PEQ_N].QValue;
                    GlobalParameter.Instance.AllEQParam[4].GFQT[PEQ_N].SValue = EQParam.GFQT[PEQ_N].QValue;

                }
                 mediaType = (byte)(19 + PEQ_N * 5);
            }
            if (CommunicationFactory.communication.IsOnline)
            {
                // The device receives an index into ValuesTab.EQ_QTab chosen by FindClosestIndex
                // for the current value, not the float itself. The same table is used for both Q
                // and S.
                ushort index = (ushort)GlobalParameter.Instance.FindClosestIndex(this.EQParam.GFQT[PEQ_N].QValue, ValuesTab.EQ_QTab);
                byte tagChannel = (byte)((MicMode == 1) ? 4 : 3);


                CommunicationFactory.communication.SendCommand(tagChannel, mediaType, new ushort[1] { index }, ReadWriteEnums.WriteCtl);
            }
            IsChanged = true;
          
        }

        /// <summary>
        /// Handles a frequency edit for a band and sends id 16 + 5n. The payload is the index
        /// FindClosestIndex returns from ValuesTab.FreqTable. For example, band 20 (PEQ_N 19) uses
        /// id 111. Unlike the gain and Q handlers, this one leaves IsChanged set while it runs.
        /// </summary>
        private void FreqValueChanged(object obj)
        {
            if (obj == null) return;
            if (!IsChanged) return;
            PEQ_N = Convert.ToInt32(obj.ToString()) - 1;
           
            if (MicrophoneParameters.MicStereoSync != 0)
            {

                byte tagChannel = (byte)((MicMode == 1) ? 4 : 3);
                GlobalParameter.Instance.AllEQParam[tagChannel].GFQT[PEQ_N].Freq = EQParam.GFQT[PEQ_N].Freq;
            }
            else
            {
                GlobalParameter.Instance.AllEQParam[3].GFQT[PEQ_N].Freq = EQParam.GFQT[PEQ_N].Freq;
                GlobalParameter.Instance.AllEQParam[4].GFQT[PEQ_N].Freq = EQParam.GFQT[PEQ_N].Freq;

            }
            if (CommunicationFactory.communication.IsOnline)
            {
                byte tagChannel = (byte)((MicMode == 1) ? 4 : 3);
                byte mediaType = (byte)(16 + PEQ_N * 5);
                ushort[] payLoad = new ushort[1] { (ushort)GlobalParameter.Instance.FindClosestIndex(EQParam.GFQT[PEQ_N].Freq, ValuesTab.FreqTable) };
                CommunicationFactory.communication.SendCommand(tagChannel, mediaType, payLoad, ReadWriteEnums.WriteCtl);
            }

        }

        /// <summary>
        /// Handles a change of band type: it stores the type and sends it with id 15 + 5n. The
        /// device target is computed once and used for both storage and sending.
        /// </summary>
        private void PEQ_TChanged(object obj)
        {
            if (obj == null) return;
            if (!IsChanged) return;
            PEQ_N = Convert.ToInt32(obj.ToString()) - 1;
          
            byte tagChannel = (byte)((MicMode == 1) ? 4 : 3);
            if (MicrophoneParameters.MicStereoSync != 0)
            {

                GlobalParameter.Instance.AllEQParam[tagChannel].GFQT[PEQ_N].PEQ_T = EQParam.GFQT[PEQ_N].PEQ_T;
            }
            else
            {
                GlobalParameter.Instance.AllEQParam[3].GFQT[PEQ_N].PEQ_T = EQParam.GFQT[PEQ_N].PEQ_T;
                GlobalParameter.Instance.AllEQParam[4].GFQT[PEQ_N].PEQ_T = EQParam.GFQT[PEQ_N].PEQ_T;
            }
            // After the type change, the displayed QValue is reloaded from the field that matches
            // the new type: SValue for types 2 and 3, QValue otherwise. The width shown then
            // matches what the device holds for that type.
            if (EQParam.GFQT[PEQ_N].PEQ_T == 3 || EQParam.GFQT[PEQ_N].PEQ_T == 2)
            {
                if (MicrophoneParameters.MicStereoSync != 0)
                {

                    EQParam.GFQT[PEQ_N].QValue = GlobalParameter.Instance.AllEQParam[tagChannel].GFQT[PEQ_N].SValue;
                }
                else
                {
                    // When linked, slots 3 and 4 hold the same values, so reading from slot 3
                    // alone is enough.
                    EQParam.GFQT[PEQ_N].QValue = GlobalParameter.Instance.AllEQParam[3].GFQT[PEQ_N].SValue;
                }
            }
            else
            {
                if (MicrophoneParameters.MicStereoSync != 0)
                {

                    EQParam.GFQT[PEQ_N].QValue = GlobalParameter.Instance.AllEQParam[tagChannel].GFQT[PEQ_N].QValue;
                }
                else
                {
                    EQParam.GFQT[PEQ_N].QValue = GlobalParameter.Instance.AllEQParam[3].GFQT[PEQ_N].QValue;
                }
            }

            if (CommunicationFactory.communication.IsOnline)
            {
                byte mediaType = (byte)(15 + PEQ_N * 5);
                ushort type = (ushort)EQParam.GFQT[PEQ_N].PEQ_T;
                CommunicationFactory.communication.SendCommand(tagChannel, mediaType, new ushort[1] { type }, ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// Handles a high-filter frequency edit. PEQ_N is set to 200 so SelectedToItem ignores it.
        /// The value is sent with fixed id 12, and the payload is the index FindClosestIndex
        /// returns from FreqTable.
        /// </summary>
        private void H_VALChanged()
        {
            if (!IsChanged) return;
            PEQ_N = 200;
            Aggregator.GetEvent<UpdateChatViewEvent>().Publish(EQParam.Name);
            if (MicrophoneParameters.MicStereoSync != 0)
            {
                int tagChannel = ((MicMode == 1) ? 4 : 3);
                GlobalParameter.Instance.AllEQParam[tagChannel].H_VAL = this.EQParam.H_VAL;
            }
            else
            {
                GlobalParameter.Instance.AllEQParam[3].H_VAL = this.EQParam.H_VAL;
                GlobalParameter.Instance.AllEQParam[4].H_VAL = this.EQParam.H_VAL;

            }

            if (CommunicationFactory.communication.IsOnline)
            {
                byte tagChannel = (byte)((MicMode == 1) ? 4 : 3);
                byte mediaType = 12;
                ushort index = (ushort)GlobalParameter.Instance.FindClosestIndex(EQParam.H_VAL, ValuesTab.FreqTable);
                CommunicationFactory.communication.SendCommand(tagChannel, mediaType, new ushort[1] { index }, ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// Handles a high-filter type change: it publishes a refresh, stores the type, and sends it
        /// raw with id 11.
        /// </summary>
        private void HTypeChanged()
        {
            if (!IsChanged) return;
            Aggregator.GetEvent<UpdateChatViewEvent>().Publish(EQParam.Name);
           
            byte tagChannel = (byte)((MicMode == 1) ? 4 : 3);
            if (MicrophoneParameters.MicStereoSync != 0)
            {

                GlobalParameter.Instance.AllEQParam[tagChannel].HType = EQParam.HType;
            }
            else
            {
                GlobalParameter.Instance.AllEQParam[3].HType = EQParam.HType;
                GlobalParameter.Instance.AllEQParam[4].HType = EQParam.HType;
            }
            if (CommunicationFactory.communication.IsOnline)
            {
                byte mediaType = 11;
                ushort type = (ushort)EQParam.HType;
                CommunicationFactory.communication.SendCommand(tagChannel, mediaType, new ushort[1] { type }, ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// Handles a low-filter frequency edit, using the same steps as H_VALChanged with marker
        /// 100 and id 10.
        /// </summary>
        private void L_VALChanged()
        {
            if (!IsChanged) return;
            PEQ_N = 100;
            Aggregator.GetEvent<UpdateChatViewEvent>().Publish(EQParam.Name);
            if (MicrophoneParameters.MicStereoSync != 0)
            {
                int tagChannel = ((MicMode == 1) ? 4 : 3);
                GlobalParameter.Instance.AllEQParam[tagChannel].L_VAL = EQParam.L_VAL;
            }
            else
            {
                GlobalParameter.Instance.AllEQParam[3].L_VAL = EQParam.L_VAL;
                GlobalParameter.Instance.AllEQParam[4].L_VAL = EQParam.L_VAL;
            }
            if (CommunicationFactory.communication.IsOnline)
            {
                byte tagChannel = (byte)((MicMode == 1) ? 4 : 3);
                byte mediaType = 10;
                ushort index = (ushort)GlobalParameter.Instance.FindClosestIndex(EQParam.L_VAL, ValuesTab.FreqTable);
                CommunicationFactory.communication.SendCommand(tagChannel, mediaType, new ushort[1] { index }, ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// Handles a low-filter type change, sent raw with id 9. Unlike HTypeChanged, it also sets
        /// the marker 100 in PEQ_N.
        /// </summary>
        private void LTypeChanged()
        {
            if (!IsChanged) return;
            PEQ_N = 100;
            Aggregator.GetEvent<UpdateChatViewEvent>().Publish(EQParam.Name);

            byte tagChannel = (byte)((MicMode == 1) ? 4 : 3);
            if (MicrophoneParameters.MicStereoSync != 0)
            {

                GlobalParameter.Instance.AllEQParam[tagChannel].LType = EQParam.LType;
            }
            else
            {
                GlobalParameter.Instance.AllEQParam[3].LType = EQParam.LType;
                GlobalParameter.Instance.AllEQParam[4].LType = EQParam.LType;
            }

            if (CommunicationFactory.communication.IsOnline)
            {
                byte mediaType = 9;
                ushort type = (ushort)EQParam.LType;
                CommunicationFactory.communication.SendCommand(tagChannel, mediaType, new ushort[1] { type }, ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// Handles the bypass switch: the bool is stored per channel and sent with id 14 as 1 when
        /// bypassed and 0 otherwise.
        /// </summary>
        private void ByPassChanged()
        {
            if (!IsChanged) return;
            Aggregator.GetEvent<UpdateChatViewEvent>().Publish(EQParam.Name);
          
            byte tagChannel = (byte)((MicMode == 1) ? 4 : 3);
            if (MicrophoneParameters.MicStereoSync != 0)
            {

                GlobalParameter.Instance.AllEQParam[tagChannel].ByBass = EQParam.ByBass;
            }
            else
            {
                GlobalParameter.Instance.AllEQParam[3].ByBass = EQParam.ByBass;
                GlobalParameter.Instance.AllEQParam[4].ByBass = EQParam.ByBass;
            }
            if (CommunicationFactory.communication.IsOnline)
            {
                byte mediaType = 14;
                ushort byBass = (ushort)(EQParam.ByBass ? 1 : 0);
                CommunicationFactory.communication.SendCommand(tagChannel, mediaType, new ushort[1] { byBass }, ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// Restores all 20 bands to defaults: Q and S 1.0, gain 0, type 1, and the frequency from
        /// the shared default list. It writes the working copy and the stored channel slots the
        /// same way the edit handlers do. The filters and bypass are not touched.
        /// </summary>
        private void ResetChanged()
        {
            IsChanged = false;
            byte tagChannel = (byte)((MicMode == 1) ? 4 : 3);

            for (int i = 0; i < this.EQParam.AmountOfDot; i++)
            {
                EQParam.GFQT[i].QValue = 1.0f;
                EQParam.GFQT[i].SValue = 1.0f;
                EQParam.GFQT[i].Gain = 0.0f;
                EQParam.GFQT[i].PEQ_T = 1;
                EQParam.GFQT[i].Freq = GlobalParameter.Instance.frequencies[i];
                if (MicrophoneParameters.MicStereoSync != 0)
                {
                    GlobalParameter.Instance.AllEQParam[tagChannel].GFQT[i].QValue = 1.0f;
                    GlobalParameter.Instance.AllEQParam[tagChannel].GFQT[i].SValue = 1.0f;
                    GlobalParameter.Instance.AllEQParam[tagChannel].GFQT[i].Gain = 0.0f;
                    GlobalParameter.Instance.AllEQParam[tagChannel].GFQT[i].PEQ_T = 1;
                    GlobalParameter.Instance.AllEQParam[tagChannel].GFQT[i].Freq = GlobalParameter.Instance.frequencies[i];
                }
                else
                {

                    GlobalParameter.Instance.AllEQParam[3].GFQT[i].QValue = 1.0f;
                    GlobalParameter.Instance.AllEQParam[3].GFQT[i].SValue = 1.0f;
                    GlobalParameter.Instance.AllEQParam[3].GFQT[i].Gain = 0.0f;
                    GlobalParameter.Instance.AllEQParam[3].GFQT[i].PEQ_T = 1;
                    GlobalParameter.Instance.AllEQParam[3].GFQT[i].Freq = GlobalParameter.Instance.frequencies[i];
                    GlobalParameter.Instance.AllEQParam[4].GFQT[i].QValue = 1.0f;
                    GlobalParameter.Instance.AllEQParam[4].GFQT[i].SValue = 1.0f;
                    GlobalParameter.Instance.AllEQParam[4].GFQT[i].Gain = 0.0f;
                    GlobalParameter.Instance.AllEQParam[4].GFQT[i].PEQ_T = 1;
                    GlobalParameter.Instance.AllEQParam[4].GFQT[i].Freq = GlobalParameter.Instance.frequencies[i];
                }
                
            }
            if (CommunicationFactory.communication.IsOnline)
            {
                // Rather than sending each band, a single equaliser reset command with payload 1
                // is sent for the channel target. Unlike the other handlers, this call passes
                // AudioChannels.EqualizerReset as the first argument and the channel target as the
                // second.
                CommunicationFactory.communication.SendCommand(AudioChannels.EqualizerReset, tagChannel, new ushort[1] { 1 }, ReadWriteEnums.WriteCtl);
            }
            IsChanged = true;
        }

        /// <summary>
        /// Loads the working copies from the shared store for the current link state and channel.
        /// The band type is copied before the width value because the type decides whether QValue
        /// or SValue is shown.
        /// </summary>
        private void UpdateData()
        {
            IsChanged = false;
            // Linked case: slot 3 is the source. All band, filter and bypass values are copied
            // into slot 4 so both channels match, and then the working copy is loaded from slot 3.
            if (MicrophoneParameters.MicStereoSync == 0)
            {

                for (int i = 0; i < EQParam.AmountOfDot; i++)
                {
                    GlobalParameter.Instance.AllEQParam[4].GFQT[i].QValue = GlobalParameter.Instance.AllEQParam[3].GFQT[i].QValue;
                    GlobalParameter.Instance.AllEQParam[4].GFQT[i].SValue = GlobalParameter.Instance.AllEQParam[3].GFQT[i].SValue;
                    GlobalParameter.Instance.AllEQParam[4].GFQT[i].Gain = GlobalParameter.Instance.AllEQParam[3].GFQT[i].Gain;
                    GlobalParameter.Instance.AllEQParam[4].GFQT[i].PEQ_T = GlobalParameter.Instance.AllEQParam[3].GFQT[i].PEQ_T;
                    GlobalParameter.Instance.AllEQParam[4].GFQT[i].Freq = GlobalParameter.Instance.AllEQParam[3].GFQT[i].Freq;
                    EQParam.GFQT[i].PEQ_T = GlobalParameter.Instance.AllEQParam[3].GFQT[i].PEQ_T;
                    if (EQParam.GFQT[i].PEQ_T == 3 || EQParam.GFQT[i].PEQ_T == 2)
                    {
                        EQParam.GFQT[i].QValue = GlobalParameter.Instance.AllEQParam[3].GFQT[i].SValue;
                    }
                    else
                    {
                        EQParam.GFQT[i].QValue = GlobalParameter.Instance.AllEQParam[3].GFQT[i].QValue;
                    }
                    EQParam.GFQT[i].Gain = GlobalParameter.Instance.AllEQParam[3].GFQT[i].Gain;
                    EQParam.GFQT[i].Freq = GlobalParameter.Instance.AllEQParam[3].GFQT[i].Freq;
                    EQParam.GFQT[i].EQVisibility = GlobalParameter.Instance.AllEQParam[3].GFQT[i].EQVisibility;
                }
                GlobalParameter.Instance.AllEQParam[4].H_VAL = GlobalParameter.Instance.AllEQParam[3].H_VAL;
                GlobalParameter.Instance.AllEQParam[4].HType = GlobalParameter.Instance.AllEQParam[3].HType;
                GlobalParameter.Instance.AllEQParam[4].L_VAL = GlobalParameter.Instance.AllEQParam[3].L_VAL;
                GlobalParameter.Instance.AllEQParam[4].LType = GlobalParameter.Instance.AllEQParam[3].LType;
                GlobalParameter.Instance.AllEQParam[4].ByBass = GlobalParameter.Instance.AllEQParam[3].ByBass;



                EQParam.H_VAL = GlobalParameter.Instance.AllEQParam[3].H_VAL;
                EQParam.HType = GlobalParameter.Instance.AllEQParam[3].HType;
                EQParam.L_VAL = GlobalParameter.Instance.AllEQParam[3].L_VAL;
                EQParam.LType = GlobalParameter.Instance.AllEQParam[3].LType;
                EQParam.ByBass = GlobalParameter.Instance.AllEQParam[3].ByBass;

               // Linking also makes microphone entry 1 a copy of entry 0, and the screen then
               // shows entry 0's dynamics and gain.
               GlobalParameter.Instance.CopyPropertiesIgnoringAttribute(GlobalParameter.Instance.MicrophoneParameters[0], GlobalParameter.Instance.MicrophoneParameters[1]);

               GlobalParameter.Instance.CopyPropertiesIgnoringAttribute(GlobalParameter.Instance.MicrophoneParameters[0],this.MicrophoneParameters);

            }
            else
            {
                // Separate case: the working copy is loaded from slot 3 for MicMode 0, and from
                // slot 4 for any other MicMode. Nothing is written back to the store.
                int tagChannel = ((MicMode == 0) ? 3 : 4);
                for (int j = 0; j < EQParam.AmountOfDot; j++)
                {
                    EQParam.GFQT[j].PEQ_T = GlobalParameter.Instance.AllEQParam[tagChannel].GFQT[j].PEQ_T;
                    if (EQParam.GFQT[j].PEQ_T == 3 || EQParam.GFQT[j].PEQ_T == 2)
                    {
                        EQParam.GFQT[j].QValue = GlobalParameter.Instance.AllEQParam[tagChannel].GFQT[j].SValue;
                    }
                    else
                    {
                        EQParam.GFQT[j].QValue = GlobalParameter.Instance.AllEQParam[tagChannel].GFQT[j].QValue;
                    }
                    EQParam.GFQT[j].Gain = GlobalParameter.Instance.AllEQParam[tagChannel].GFQT[j].Gain;
                    EQParam.GFQT[j].Freq = GlobalParameter.Instance.AllEQParam[tagChannel].GFQT[j].Freq;
                    EQParam.GFQT[j].EQVisibility = GlobalParameter.Instance.AllEQParam[tagChannel].GFQT[j].EQVisibility;
                }
                EQParam.H_VAL = GlobalParameter.Instance.AllEQParam[tagChannel].H_VAL;
                EQParam.HType = GlobalParameter.Instance.AllEQParam[tagChannel].HType;
                EQParam.L_VAL = GlobalParameter.Instance.AllEQParam[tagChannel].L_VAL;
                EQParam.LType = GlobalParameter.Instance.AllEQParam[tagChannel].LType;
                EQParam.ByBass = GlobalParameter.Instance.AllEQParam[tagChannel].ByBass;
                GlobalParameter.Instance.CopyPropertiesIgnoringAttribute(GlobalParameter.Instance.MicrophoneParameters[MicMode],this.MicrophoneParameters);
            }
            IsChanged = true;

        }
        /// <summary>
        /// Applies a change of the link toggle. The screen is reloaded first, so linking copies
        /// channel 3 over channel 4 before the device is told.
        /// </summary>
        private void MicStereoSync()
        {

            UpdateData();
            if (CommunicationFactory.communication.IsOnline)
            {
                byte index = 3;
                // The device receives the flag inverted: 1 when MicStereoSync is 0 (linked) and 0
                // otherwise. It is always sent to target 3 with MICParameterId.SyncToMICB.
                ushort linked = (ushort)((MicrophoneParameters.MicStereoSync == 0) ? 1 : 0);
                CommunicationFactory.communication.SendCommand(index, MICParameterId.SyncToMICB, new ushort[1] { linked }, ReadWriteEnums.WriteCtl);
            }
            // Only microphone entry 0 keeps the link state. UpdateControlRegion reads it back from
            // that entry.
            GlobalParameter.Instance.MicrophoneParameters[0].MicStereoSync = MicrophoneParameters.MicStereoSync;
            if (MicrophoneParameters.MicStereoSync != 0)
            {
                EnabledEMicMode = true;
                return;
            }
            EnabledEMicMode = false;
           
        }
        /// <summary>
        /// Handles the limiter start-up level. Dynamics settings are stored in microphone entry
        /// MicMode (0 or 1) and sent to target 3 or 4. The level is offset by 34 before sending;
        /// for example, -10 becomes 24.
        /// </summary>
        private void StartupLevelChanged()
        {
            if (!IsChanged) return;
            if (MicrophoneParameters.MicStereoSync != 0)
            {
                GlobalParameter.Instance.MicrophoneParameters[MicMode].LimiterStartupLevel = MicrophoneParameters.LimiterStartupLevel;
            }
            else
            {
                GlobalParameter.Instance.MicrophoneParameters[0].LimiterStartupLevel = MicrophoneParameters.LimiterStartupLevel;
                GlobalParameter.Instance.MicrophoneParameters[1].LimiterStartupLevel = MicrophoneParameters.LimiterStartupLevel;
            }
            if (CommunicationFactory.communication.IsOnline)
            {
                byte tagChannel = (byte)((MicMode == 1) ? 4 : 3);
                byte mediaType = 5;
                ushort startupLevel = (ushort)(MicrophoneParameters.LimiterStartupLevel + 34);
                CommunicationFactory.communication.SendCommand(tagChannel, mediaType, new ushort[1] { startupLevel }, ReadWriteEnums.WriteCtl);
            }
            
        }
        /// <summary>
        /// Handles the limiter start time, sent raw with id 6 and stored the same way as the
        /// start-up level.
        /// </summary>
        private void StartTimeChanged()
        {
            if (!IsChanged) return;
            if (MicrophoneParameters.MicStereoSync != 0)
            {

                GlobalParameter.Instance.MicrophoneParameters[MicMode].LimiterStartTime = MicrophoneParameters.LimiterStartTime;
            }
            else
            {
                GlobalParameter.Instance.MicrophoneParameters[0].LimiterStartTime = MicrophoneParameters.LimiterStartTime;
                GlobalParameter.Instance.MicrophoneParameters[1].LimiterStartTime = MicrophoneParameters.LimiterStartTime;
            }
            if (CommunicationFactory.communication.IsOnline)
            {
                byte tagChannel = (byte)((MicMode == 1) ? 4 : 3);
                byte mediaType = 6;
                ushort limiterStartTime = MicrophoneParameters.LimiterStartTime;
                CommunicationFactory.communication.SendCommand(tagChannel, mediaType, new ushort[1] { limiterStartTime }, ReadWriteEnums.WriteCtl);
            }
            
        }
        /// <summary>
        /// Handles the limiter release time, sent raw with id 7 and stored the same way as the
        /// start-up level.
        /// </summary>
        private void RealseTimeChanged()
        {
            if (!IsChanged) return;
            if (MicrophoneParameters.MicStereoSync != 0)
            {

                GlobalParameter.Instance.MicrophoneParameters[MicMode].LimiterRealseTime = MicrophoneParameters.LimiterRealseTime;
            }
            else
            {
                GlobalParameter.Instance.MicrophoneParameters[0].LimiterRealseTime = MicrophoneParameters.LimiterRealseTime;
                GlobalParameter.Instance.MicrophoneParameters[1].LimiterRealseTime = MicrophoneParameters.LimiterRealseTime;
            }
            if (CommunicationFactory.communication.IsOnline)
            {
                byte tagChannel = (byte)((MicMode == 1) ? 4 : 3);
                byte mediaType = 7;
                ushort limiterRealseTime = MicrophoneParameters.LimiterRealseTime;
                CommunicationFactory.communication.SendCommand(tagChannel, mediaType, new ushort[1] { limiterRealseTime }, ReadWriteEnums.WriteCtl);
            }
            
        }
        /// <summary>
        /// Handles the limiter compression ratio, sent raw with id 8 and stored the same way as the
        /// start-up level.
        /// </summary>
        private void DynamicRatioChanged()
        {
            if (!IsChanged) return;
            if (MicrophoneParameters.MicStereoSync != 0)
            {

                GlobalParameter.Instance.MicrophoneParameters[MicMode].LimiterCompressionRatio = MicrophoneParameters.LimiterCompressionRatio;
            }
            else
            {
                GlobalParameter.Instance.MicrophoneParameters[0].LimiterCompressionRatio = MicrophoneParameters.LimiterCompressionRatio;
                GlobalParameter.Instance.MicrophoneParameters[1].LimiterCompressionRatio = MicrophoneParameters.LimiterCompressionRatio;
            }
            if (CommunicationFactory.communication.IsOnline)
            {
                byte tagChannel = (byte)((MicMode == 1) ? 4 : 3);
                byte mediaType = 8;
                ushort limiterCompressionRatio = MicrophoneParameters.LimiterCompressionRatio;
                CommunicationFactory.communication.SendCommand(tagChannel, mediaType, new ushort[1] { limiterCompressionRatio }, ReadWriteEnums.WriteCtl);
            }
            
        }
        /// <summary>
        /// Handles the noise gate threshold, sent with id 2 after adding 90. For example, -60 is
        /// sent as 30.
        /// </summary>
        private void NoiseGateThresholdLevelChanged()
        {
              if (!IsChanged) return;
            if (MicrophoneParameters.MicStereoSync != 0)
            {

                GlobalParameter.Instance.MicrophoneParameters[MicMode].NoiseGateThresholdLevel = MicrophoneParameters.NoiseGateThresholdLevel;
            }
            else
            {
                GlobalParameter.Instance.MicrophoneParameters[0].NoiseGateThresholdLevel = MicrophoneParameters.NoiseGateThresholdLevel;
                GlobalParameter.Instance.MicrophoneParameters[1].NoiseGateThresholdLevel = MicrophoneParameters.NoiseGateThresholdLevel;
            }
            if (CommunicationFactory.communication.IsOnline)
            {
                byte tagChannel = (byte)((MicMode == 1) ? 4 : 3);
                byte mediaType = 2;
                ushort[] payLoad = new ushort[1] { (ushort)(MicrophoneParameters.NoiseGateThresholdLevel + 90) };
                CommunicationFactory.communication.SendCommand(tagChannel, mediaType, payLoad, ReadWriteEnums.WriteCtl);
            }
        }
        /// <summary>
        /// Handles the howling suppression setting, sent as a number with id 1 and stored per
        /// microphone entry like the limiter values.
        /// </summary>
        private void HowlingSuppressionChanged()
        {
            if (!IsChanged) return;
            if (MicrophoneParameters.MicStereoSync != 0)
            {

                GlobalParameter.Instance.MicrophoneParameters[MicMode].HowlingSuppression = MicrophoneParameters.HowlingSuppression;
            }
            else
            {
                GlobalParameter.Instance.MicrophoneParameters[0].HowlingSuppression = MicrophoneParameters.HowlingSuppression;
                GlobalParameter.Instance.MicrophoneParameters[1].HowlingSuppression = MicrophoneParameters.HowlingSuppression;
            }
            if (CommunicationFactory.communication.IsOnline)
            {
                byte tagChannel = (byte)((MicMode == 1) ? 4 : 3);
                byte mediaType = 1;
                ushort[] payLoad = new ushort[1] { (ushort)MicrophoneParameters.HowlingSuppression };
                CommunicationFactory.communication.SendCommand(tagChannel, mediaType, payLoad, ReadWriteEnums.WriteCtl);
            }

        }
        /// <summary>
        /// Handles the input gain edit. IsChanged stays false while the value is rounded and
        /// written back, and it is restored on both the success and the error path.
        /// </summary>
        private void MicInputGainChanged()
        {
            if (!IsChanged) return;
            IsChanged = false;
            try
            {
                // Snaps the gain to 0.5 steps. For example, 3.3 / 0.5 = 6.6 rounds to 7, giving
                // 3.5.
                MicrophoneParameters.MicInputGain = Math.Round(MicrophoneParameters.MicInputGain / 0.5) * 0.5;
                if (MicrophoneParameters.MicStereoSync != 0)
                {

                    GlobalParameter.Instance.MicrophoneParameters[MicMode].MicInputGain = MicrophoneParameters.MicInputGain;
                }
                else
                {
                    GlobalParameter.Instance.MicrophoneParameters[0].MicInputGain = MicrophoneParameters.MicInputGain;
                    GlobalParameter.Instance.MicrophoneParameters[1].MicInputGain = MicrophoneParameters.MicInputGain;


                }
                if (CommunicationFactory.communication.IsOnline)
                {
                    byte tagChannel = (byte)((MicMode == 1) ? 4 : 3);
                    byte mediaType = 0;
                    // Encodes the gain as a count of 0.5 steps above -10 with id 0. For example,
                    // 3.5 gives 13.5 / 0.5 = 27, and -10 gives 0.
                    ushort[] payLoad = new ushort[1] { (ushort)Math.Round(((double)MicrophoneParameters.MicInputGain + 10.0) / 0.5) };
                    CommunicationFactory.communication.SendCommand(tagChannel, mediaType, payLoad, ReadWriteEnums.WriteCtl);
                }
                IsChanged = true;
            }
            catch (Exception)
            {

                // Any exception is logged with a fixed message and no dialog is shown. The stored
                // values may already have been updated before the failure.
                App.logger.Error("MICA 输入增益 发送出错");
                IsChanged = true;
            }

        }


    }
}
