/*
 * Mirrors three equalizer bands and their dynamic settings between bound controls, the shared
 * GlobalParameter store and the connected device. UpdateControlRegion pulls stored values into the
 * local EQParam and DynamicEqualizationParameters. Each change command copies one band's edited
 * value back to GlobalParameter (EQ slot 2 or the global dynamic list) and, when the link is
 * online, writes it to the DSEE channel. Its command byte is a base code plus ten times the band
 * index. IsChanged gates every handler so code-driven writes send nothing, and level events from
 * DataHandler are scaled by the music volume into the six meter properties.
 */
using BespokeFusion;
using BlankApp.Common;
using BlankApp.Enums;
using BlankApp.Events;
using BlankApp.Link;
using BlankApp.Models;
using BlankApp.Service;
using NLog;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Threading.Channels;
using System.Windows;
using System.Windows.Controls;

namespace BlankApp.ViewModels
{
    public class DSEEViewModel : BindableBase
    {
        private bool isCapture;
        private EQModel eQParam;
        /// <summary>
        /// Capture service shared by the two spectrum commands; its ModuleName is set to
        /// EQParam.Name before it starts, tagging the capture with this page's EQ.
        /// </summary>
        private ISoundCaptureSerive soundCaptureSerive;
        private ObservableCollection<DynamicEqualizationModel> _DynamicEqualizationParameters;
        /// <summary>
        /// Bound state of the capture toggle; CaptureSpectrum reads it as the state just chosen,
        /// where true pauses a running capture and false restarts it.
        /// </summary>
        public bool IsCapture { get => isCapture; set { isCapture = value; RaisePropertyChanged("IsCapture"); } }
        /// <summary>
        /// Gate for every change handler: they return at once while it is false.
        /// UpdateControlRegion, ResetChanged and the gain, Q and type handlers clear it while they
        /// write properties, so commands those writes trigger return early instead of sending
        /// values back to the device. It stays false until the end of the constructor.
        /// </summary>
        public bool IsChanged { get; set; }

        public IEventAggregator Aggregator { get; }
        public EQModel EQParam
        {
            get
            {
                return eQParam;
            }
            set
            {
                eQParam = value;
                RaisePropertyChanged("EQParam");
            }
        }
        public int CurrentChannal { get; set; }= -1;
        /// <summary>
        /// Index of the band last edited, taken from the command parameter and then used to index
        /// GFQT. Every set also passes EQParam and the index to GQFTColor.SetPEQColor. It holds -1
        /// until a handler sets it.
        /// </summary>
        public int PEQ_N
        {
            get
            {
                return pEQ_N;
            }
            set
            {
                pEQ_N = value;
                GQFTColor.SetPEQColor(EQParam, value);
                RaisePropertyChanged("PEQ_N");
            }
        }
        /// <summary>
        /// Starts from the saved setting; OpenOrCloseSpectrum treats its current value as the state
        /// just requested.
        /// </summary>
        public bool SpectrumOnOff
        {
            get { return spectrumOnOff; }
            set { spectrumOnOff = value; RaisePropertyChanged(nameof(SpectrumOnOff)); }
        }

        /// <summary>
        /// All six meter values start at -60. DataHandler_UpdataLevelEvent also uses -60 for a zero
        /// reading, and it never shows a nonzero reading below -58.
        /// </summary>
        public int LeftLowLevel
        {
            get { return leftLowLevel; }
            set
            {
                leftLowLevel = value;
                RaisePropertyChanged(nameof(LeftLowLevel));
            }
        }
        public int RightLowLevel
        {
            get { return rightLowLevel; }
            set
            {
                rightLowLevel = value;
                RaisePropertyChanged(nameof(RightLowLevel));
            }
        }
        public int LeftMidLevel
        {
            get { return leftmidLevel; }
            set
            {
                leftmidLevel = value;
                RaisePropertyChanged(nameof(LeftMidLevel));
            }
        }

        public int RightMidLevel
        {
            get { return rightMidLevel; }
            set
            {
                rightMidLevel = value;
                RaisePropertyChanged(nameof(RightMidLevel));
            }
        }

        public int LeftHighLevel
        {
            get { return leftHighLevel; }
            set
            {
                leftHighLevel = value;
                RaisePropertyChanged(nameof(LeftHighLevel));
            }
        }

        public int RightHighLevel
        {
            get { return rightHighLevel; }
            set
            {
                rightHighLevel = value;
                RaisePropertyChanged(nameof(RightHighLevel));
            }
        }

        public DelegateCommand OpenOrCloseSpectrumCommand { get; set; }
        public DelegateCommand<object> GainValueChangedCommand { get; set; }
        public DelegateCommand<object> PEQ_TChangedCommand { get; set; }
        public DelegateCommand<object> FreqValueChangedCommand { get; set; }
        public DelegateCommand<object> QValueChangedCommand { get; set; }
        public DelegateCommand ResetChangedCommand { get; set; }
        public DelegateCommand ByPassChangedCommand { get; set; }
        public DelegateCommand<object> StartTimeChangedCommand { get; set; }
        public DelegateCommand<object> RealseTimeChangedCommand { get; set; }
        public DelegateCommand<object> DynamicRatioChangedCommand { get; set; }
        public DelegateCommand<object> ChannelEnabledChangedCommand { get; set; }
        public DelegateCommand<object> StartupLevelChangedCommand { get; set; }
        public DelegateCommand CaptureSpectrumCommand { get; set; }
        /// <summary>
        /// Default centre frequencies in band order. The constructor builds EQParam from them and
        /// ResetChanged restores band i to frequencies[i], so the array needs at least
        /// EQParam.AmountOfDot entries.
        /// </summary>
        public float[] frequencies = [28.9f, 236, 4320];
        private int pEQ_N = -1;

        /// <summary>
        /// Local dynamic settings bound to the view, always the three entries made in the
        /// constructor; handlers index it by band number and copy to the same index in the global
        /// list.
        /// </summary>
        public ObservableCollection<DynamicEqualizationModel> DynamicEqualizationParameters
        {
            get
            {
                return _DynamicEqualizationParameters;
            }

            set
            {
                _DynamicEqualizationParameters = value;
                RaisePropertyChanged("DynamicEqualizationParameters");
            }
        }

        private bool spectrumOnOff = Properties.Settings.Default.SpectrumOnOff;
        private int leftLowLevel = -60;
        private int rightLowLevel = -60;
        private int leftmidLevel = -60;
        private int rightMidLevel = -60;
        private int leftHighLevel = -60;
        private int rightHighLevel = -60;
        /// <summary>
        /// Builds the three local dynamic models and a three-band EQParam, wires the commands and
        /// DataHandler events, and only then sets IsChanged to true, so no handler acts before
        /// setup finishes.
        /// </summary>
        public DSEEViewModel(IEventAggregator Aggregator, ISoundCaptureSerive soundCaptureSerive)
        {
            this.Aggregator = Aggregator;
            this.soundCaptureSerive = soundCaptureSerive;

            DynamicEqualizationParameters = new ObservableCollection<DynamicEqualizationModel>
            {
                new DynamicEqualizationModel(),
                new DynamicEqualizationModel(),
                new DynamicEqualizationModel()
            };
            EQParam = GlobalParameter.Instance.CreateEQParam(3, frequencies, 0, 0);
            EQParam.IsDrawHL = false;
            // This name is published to chart listeners and handed to the capture service as
            // ModuleName.
            EQParam.Name = "DSEEView";
            // Any band change publishes UpdateChatViewEvent with this model's name, so subscribers
            // can tell which EQ changed.
            EQParam.GFQT.ItemChanged += (e, s) =>
            {
                Aggregator.GetEvent<UpdateChatViewEvent>().Publish(EQParam.Name);
            };

            StartTimeChangedCommand = new DelegateCommand<object>(StartTimeChanged);
            RealseTimeChangedCommand = new DelegateCommand<object>(RealseTimeChanged);
            DynamicRatioChangedCommand = new DelegateCommand<object>(DynamicRatioChanged);
            StartupLevelChangedCommand = new DelegateCommand<object>(StartupLevelChanged);
            GainValueChangedCommand = new DelegateCommand<object>(GainValueChanged);
            PEQ_TChangedCommand = new DelegateCommand<object>(PEQ_TChanged);
            FreqValueChangedCommand = new DelegateCommand<object>(FreqValueChanged);
            QValueChangedCommand = new DelegateCommand<object>(QValueChanged);
            ChannelEnabledChangedCommand = new DelegateCommand<object>(ChannelEnabledChanged);
            CaptureSpectrumCommand = new DelegateCommand(CaptureSpectrum);
            OpenOrCloseSpectrumCommand = new DelegateCommand(OpenOrCloseSpectrum);
            // DataHandler's events are static, so this instance receives level updates and init
            // notices for as long as it stays subscribed.
            DataHandler.UpdataLevelEvent += DataHandler_UpdataLevelEvent;
            // UpdateControlRegion is handed to Extensions.UpdateControlRegion with the aggregator
            // and "MusicView". It ignores its argument, so any trigger reloads the whole page.
            Extensions.UpdateControlRegion(Aggregator, UpdateControlRegion, "MusicView");
            DataHandler.FinishInitEvent += DataHandler_FinishInitEvent;
            ResetChangedCommand = new DelegateCommand(ResetChanged);

            IsChanged = true;
        }

        /// <summary>
        /// Reloads the controls from GlobalParameter once DataHandler reports that initialization
        /// is finished; passing null is fine because UpdateControlRegion never reads its argument.
        /// </summary>
        private void DataHandler_FinishInitEvent(object? sender, EventArgs e)
        {
            UpdateControlRegion(null);
        }

        /// <summary>
        /// Turns raw readings (Level[0] left, Level[1] right) into meter values. A zero reading
        /// sets that side to -60. Otherwise the formula depends on MusicVolume, and the three
        /// ranges cover every volume, all with integer division. At 24 or more: -130 + Level/2 +
        /// Volume/2. From 21 to 23: -142 + Level/2 + Volume. At 20 or less: -163 + Level/2 +
        /// 2*Volume. A result of -60 or less becomes -58, and low, mid and high of a side always
        /// get the same value.
        /// </summary>
        private void DataHandler_UpdataLevelEvent(object? sender, UpdateLevelEventArgs e)
        {
            if (e.Level[0] == 0)
            {
                LeftLowLevel = -60;
                LeftMidLevel = -60;
                LeftHighLevel = -60;
            }
            if (e.Level[1] == 0)
            {
                RightLowLevel = -60;
                RightMidLevel = -60;
                RightHighLevel = -60;
            }

            // Example at volume 30: reading 200 gives -130 + 100 + 15 = -15, reading 120 gives
            // -55, and reading 100 gives -65, shown as -58. Volume 31 also adds 15 because the
            // division truncates.
            if (GlobalParameter.Instance.SysVolumeParameters.MusicVolume >= 24)
            {
                if (e.Level[0] != 0)
                {
                    var left = -130 + (e.Level[0] / 2) + (GlobalParameter.Instance.SysVolumeParameters.MusicVolume / 2);
                    // -58 rather than -60 keeps a nonzero reading apart from the -60 set for a
                    // zero reading.
                    if (left <= -60)
                    {
                        LeftLowLevel = -58;
                        LeftMidLevel = -58;
                        LeftHighLevel = -58;
                    }
                    else
                    {
                        LeftLowLevel = left;
                        LeftMidLevel = left;
                        LeftHighLevel = left;
                    }
                }
                if (e.Level[1] != 0)
                {
                    var right = -130 + (e.Level[1] / 2) + (GlobalParameter.Instance.SysVolumeParameters.MusicVolume / 2);
                    if (right <= -60)
                    {
                        RightLowLevel = -58;
                        RightMidLevel = -58;
                        RightHighLevel = -58;
                    }
                    else
                    {
                        RightLowLevel = right;
                        RightMidLevel = right;
                        RightHighLevel = right;
                    }

                }
            }
            else if (GlobalParameter.Instance.SysVolumeParameters.MusicVolume < 24 && GlobalParameter.Instance.SysVolumeParameters.MusicVolume > 20)
            {
                // Example at volume 22: reading 200 gives -142 + 100 + 22 = -20; reading 80 gives
                // -80, shown as -58.
                if (e.Level[0] != 0)
                {
                    var left = -142 + (e.Level[0] / 2) + GlobalParameter.Instance.SysVolumeParameters.MusicVolume;
                    if (left <= -60)
                    {
                        LeftLowLevel = -58;
                        LeftMidLevel = -58;
                        LeftHighLevel = -58;
                    }
                    else
                    {
                        LeftLowLevel = left;
                        LeftMidLevel = left;
                        LeftHighLevel = left;
                    }
                }
                if (e.Level[1] != 0)
                {
                    var right = -142 + (e.Level[1] / 2) + GlobalParameter.Instance.SysVolumeParameters.MusicVolume;
                    if (right <= -60)
                    {
                        RightLowLevel = -58;
                        RightMidLevel = -58;
                        RightHighLevel = -58;
                    }
                    else
                    {
                        RightLowLevel = right;
                        RightMidLevel = right;
                        RightHighLevel = right;
                    }

                }
            }
            else if (GlobalParameter.Instance.SysVolumeParameters.MusicVolume <= 20)
            {
                // Example at volume 10: reading 200 gives -163 + 100 + 20 = -43; at volume 0,
                // reading 150 gives -88, shown as -58.
                if (e.Level[0] != 0)
                {
                    var left = -163 + (e.Level[0] / 2) + (GlobalParameter.Instance.SysVolumeParameters.MusicVolume * 2);
                    if (left <= -60)
                    {
                        LeftLowLevel = -58;
                        LeftMidLevel = -58;
                        LeftHighLevel = -58;
                    }
                    else
                    {
                        LeftLowLevel = left;
                        LeftMidLevel = left;
                        LeftHighLevel = left;
                    }
                }
                if (e.Level[1] != 0)
                {
                    var right = -163 + (e.Level[1] / 2) + (GlobalParameter.Instance.SysVolumeParameters.MusicVolume * 2);
                    if (right <= -60)
                    {
                        RightLowLevel = -58;
                        RightMidLevel = -58;
                        RightHighLevel = -58;
                    }
                    else
                    {
                        RightLowLevel = right;
                        RightMidLevel = right;
                        RightHighLevel = right;
                    }
                }
            }
        }


        /// <summary>
        /// Reloads the page from shared state with IsChanged false, so property writes that fire
        /// bound commands don't echo values to the device; IsChanged is set back to true at the
        /// end.
        /// </summary>
        private void UpdateControlRegion(MenuModel? obj)
        {
            IsChanged = false;
            SpectrumOnOff = Properties.Settings.Default.SpectrumOnOff;
            if (SpectrumOnOff)
            {
                // With the spectrum on, the capture service is tagged with this page's EQ name,
                // the same step OpenOrCloseSpectrum takes before starting it.
                soundCaptureSerive.ModuleName = EQParam.Name;
            }
            IsCapture = Properties.Settings.Default.CaptureSpectrum;
            for (var i = 0; i < 3; i++)
            {
                DynamicEqualizationParameters[i].ChannelEnabled = GlobalParameter.Instance.DynamicEqualizationParameters[i].ChannelEnabled;
                DynamicEqualizationParameters[i].StartupLevel = GlobalParameter.Instance.DynamicEqualizationParameters[i].StartupLevel;
                DynamicEqualizationParameters[i].StartTime = GlobalParameter.Instance.DynamicEqualizationParameters[i].StartTime;
                DynamicEqualizationParameters[i].RealseTime = GlobalParameter.Instance.DynamicEqualizationParameters[i].RealseTime;
                DynamicEqualizationParameters[i].DynamicRatio = GlobalParameter.Instance.DynamicEqualizationParameters[i].DynamicRatio;
                // Slot 2 of AllEQParam holds this page's bands; every handler below writes to the
                // same slot.
                EQParam.GFQT[i].PEQ_T = GlobalParameter.Instance.AllEQParam[2].GFQT[i].PEQ_T;
                // Shelf types (HS, LS) keep their slope in SValue, so the single QValue field
                // shows SValue for them and QValue for every other type.
                if (EQParam.GFQT[i].PEQ_T == (int)PEQType.HS || EQParam.GFQT[i].PEQ_T == (int)PEQType.LS)
                {
                    EQParam.GFQT[i].QValue = GlobalParameter.Instance.AllEQParam[2].GFQT[i].SValue;
                }
                else
                {
                    EQParam.GFQT[i].QValue = GlobalParameter.Instance.AllEQParam[2].GFQT[i].QValue;
                }
                EQParam.GFQT[i].Gain = GlobalParameter.Instance.AllEQParam[2].GFQT[i].Gain;
                EQParam.GFQT[i].Freq = GlobalParameter.Instance.AllEQParam[2].GFQT[i].Freq;
            }
            IsChanged = true;

        }

        /// <summary>
        /// Sets every band to Q 1, S 1, gain 0, Standard type and its default frequency, in both
        /// the local EQParam and global slot 2, with handlers muted. The device gets one reset
        /// write instead of per-band commands, and the dynamic settings are left as they are.
        /// </summary>
        private void ResetChanged()
        {
            IsChanged = false;
            for (var i = 0; i < EQParam.AmountOfDot; i++)
            {
                EQParam.GFQT[i].QValue =1;
                EQParam.GFQT[i].SValue =1;
                EQParam.GFQT[i].Gain = 0;
                EQParam.GFQT[i].PEQ_T =(int)PEQType.Standard;
                EQParam.GFQT[i].Freq = frequencies[i];

                GlobalParameter.Instance.AllEQParam[2].GFQT[i].QValue = 1;
                GlobalParameter.Instance.AllEQParam[2].GFQT[i].SValue = 1;
                GlobalParameter.Instance.AllEQParam[2].GFQT[i].Gain = 0;
                GlobalParameter.Instance.AllEQParam[2].GFQT[i].PEQ_T = (int)PEQType.Standard;
                GlobalParameter.Instance.AllEQParam[2].GFQT[i].Freq = frequencies[i];
            }

            if (CommunicationFactory.communication.IsOnline)
            {
                byte input = (byte)AudioChannels.DSEE;

                ushort[] value = [1];
                // A single EqualizerReset write with value 1 for the DSEE channel.
                CommunicationFactory.communication.SendCommand(AudioChannels.EqualizerReset, input, value, ReadWriteEnums.WriteCtl);
            }

            IsChanged = true;

        }

        /// <summary>
        /// Starts or stops the capture service to match SpectrumOnOff, saves the state to the
        /// settings and publishes it.
        /// </summary>
        private void OpenOrCloseSpectrum()
        {
            try
            {
                if (SpectrumOnOff)
                {
                    soundCaptureSerive.ModuleName = EQParam.Name;
                    soundCaptureSerive.Start();
                }
                else
                {
                    // Turning the spectrum off also clears and saves the capture flag, since
                    // capture only acts while the spectrum is on.
                    IsCapture = false;
                    soundCaptureSerive.Stop();
                    Properties.Settings.Default.CaptureSpectrum = IsCapture;
                }
                Properties.Settings.Default.SpectrumOnOff = SpectrumOnOff;
                // ShowSpectrumEvent carries the new on/off state to subscribers.
                Aggregator.GetEvent<ShowSpectrumEvent>().Publish(SpectrumOnOff);
            }
            catch (Exception)
            {
                //没找到录音设备
                SpectrumOnOff = false;
                // Any exception from Start or Stop sets the toggle and the saved setting back to
                // off before the error box; Lang 0 picks the Chinese text and any other value the
                // English one.
                Properties.Settings.Default.SpectrumOnOff = false;

                var message = NLogConfig.Lang == 0 ? "找不到录音设备" : "Recording device not found.";
                var title = NLogConfig.Lang == 0 ? "错误" : "Error";
                MaterialMessageBox.ShowError(message, title, false);

            }
        }
        /// <summary>
        /// Applies the capture toggle to the running service. With the spectrum off it resets
        /// IsCapture and shows an error instead.
        /// </summary>
        private void CaptureSpectrum()
        {
            try
            {
                if (!SpectrumOnOff)
                {
                    IsCapture = false;
                    var message = NLogConfig.Lang == 0 ? "未打开频谱" : "Spectrum not opened.";
                    var title = NLogConfig.Lang == 0 ? "错误" : "Error";
                    MaterialMessageBox.ShowError(message, title, false);
                    return;
                }
                // The toggle acts and is saved only when the service has started; otherwise the
                // new IsCapture stays in memory only.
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
                    Properties.Settings.Default.CaptureSpectrum = IsCapture;
                }
            }
            catch (Exception)
            {
                var message = NLogConfig.Lang == 0 ? "捕捉频谱出错" : "Error capturing spectrum.";
                var title = NLogConfig.Lang == 0 ? "错误" : "Error";
                MaterialMessageBox.ShowError(message, title, false);

            }
        }
        /// <summary>
        /// Snaps the band's gain to the 0.2 grid, stores it in slot 2 and sends it as a step count.
        /// </summary>
        private void GainValueChanged(object num)
        {
            if (num is null || !IsChanged) return;
            IsChanged = false;
            PEQ_N = Convert.ToInt32(num.ToString());
            // Example: 3.37 / 0.2 = 16.85 rounds to 17, giving 3.4; Math.Round sends exact halves
            // to the even neighbour.
            EQParam.GFQT[PEQ_N].Gain = (float)(Math.Round(EQParam.GFQT[PEQ_N].Gain / 0.2) * 0.2);
            GlobalParameter.Instance.AllEQParam[2].GFQT[PEQ_N].Gain = EQParam.GFQT[PEQ_N].Gain;
            if (CommunicationFactory.communication.IsOnline)
            {

                // The wire value counts 0.2 steps up from -24: gain 3.4 gives 27.4 / 0.2 = 137,
                // gain 0 gives 120 and gain -24 gives 0.
                var value = (ushort)Math.Round((EQParam.GFQT[PEQ_N].Gain + 24) / 0.2);
                var input = (byte)AudioChannels.DSEE;
                // Per-band code: base plus 10 per band, so band 2 uses PeqGain.Gain + 20.
                var command = (byte)(PeqGain.Gain + PEQ_N * 10);

                ushort[] values = [value];
                CommunicationFactory.communication.SendCommand(input, command, values, ReadWriteEnums.WriteCtl);
            }
            IsChanged = true;
        }
        /// <summary>
        /// For Standard and Cut the edit is a Q value stored in QValue. For other types it is
        /// treated as S, capped at 2, stored in SValue and sent under its own command code.
        /// </summary>
        private void QValueChanged(object obj)
        {
            if (obj is null || !IsChanged) return;
            IsChanged = false;
            PEQ_N = Convert.ToInt32(obj.ToString());
            byte type;
            if (EQParam.GFQT[PEQ_N].PEQ_T == (int)PEQType.Standard ||
                EQParam.GFQT[PEQ_N].PEQ_T ==(int)PEQType.Cut)
            {
                GlobalParameter.Instance.AllEQParam[2].GFQT[PEQ_N].QValue = EQParam.GFQT[PEQ_N].QValue;
                type = (byte)(PeqGain.Q + PEQ_N * 10);
            }
            else
            {
                if (EQParam.GFQT[PEQ_N].QValue >= 2)
                {
                    EQParam.GFQT[PEQ_N].QValue = 2;
                }
                GlobalParameter.Instance.AllEQParam[2].GFQT[PEQ_N].SValue = EQParam.GFQT[PEQ_N].QValue;
                type = (byte)(PeqGain.S + PEQ_N * 10);
            }
            if (CommunicationFactory.communication.IsOnline)
            {
                // The device gets the index of the closest EQ_QTab entry, not the value itself.
                var value = (ushort)GlobalParameter.Instance.FindClosestIndex(EQParam.GFQT[PEQ_N].QValue, ValuesTab.EQ_QTab);
                var input = (byte)AudioChannels.DSEE;
                var command = type;

                ushort[] values = [value];
                CommunicationFactory.communication.SendCommand(input, command, values, ReadWriteEnums.WriteCtl);
            }
            IsChanged = true;

        }
        /// <summary>
        /// Stores the edited frequency in slot 2 and sends the index of the nearest FreqTable
        /// entry, under base code F plus 10 per band.
        /// </summary>
        private void FreqValueChanged(object obj)
        {
            if (obj is null || !IsChanged) return;
            PEQ_N = Convert.ToInt32(obj.ToString());
            GlobalParameter.Instance.AllEQParam[2].GFQT[PEQ_N].Freq = EQParam.GFQT[PEQ_N].Freq;
            if (CommunicationFactory.communication.IsOnline)
            {
                var input = (byte)AudioChannels.DSEE;
                var command = (byte)(PeqGain.F + PEQ_N * 10);

                ushort[] values = [(ushort)GlobalParameter.Instance.FindClosestIndex(EQParam.GFQT[PEQ_N].Freq, ValuesTab.FreqTable)];
                CommunicationFactory.communication.SendCommand(input, command, values, ReadWriteEnums.WriteCtl);
            }
        }
        /// <summary>
        /// Stores the new type in slot 2 and reloads QValue from the value kept for that type.
        /// Shelf types read SValue, others QValue, so the field shows the right stored value.
        /// Because IsChanged is false, a Q command raised by that reload returns without
        /// overwriting anything.
        /// </summary>
        private void PEQ_TChanged(object obj)
        {
            if (obj is null || !IsChanged) return;
            IsChanged = false;
            PEQ_N = Convert.ToInt32(obj.ToString());
            GlobalParameter.Instance.AllEQParam[2].GFQT[PEQ_N].PEQ_T = EQParam.GFQT[PEQ_N].PEQ_T;
            if (EQParam.GFQT[PEQ_N].PEQ_T == (int)PEQType.HS || EQParam.GFQT[PEQ_N].PEQ_T == (int)PEQType.LS)
            {
                EQParam.GFQT[PEQ_N].QValue = GlobalParameter.Instance.AllEQParam[2].GFQT[PEQ_N].SValue;
            }
            else
            {
                EQParam.GFQT[PEQ_N].QValue = GlobalParameter.Instance.AllEQParam[2].GFQT[PEQ_N].QValue;
            }
            if (CommunicationFactory.communication.IsOnline)
            {
                var input = (byte)AudioChannels.DSEE;
                var command = (byte)(PeqGain.Switch + PEQ_N * 10);
                // The type is sent as its PEQType number.
                ushort[] value = [(ushort)EQParam.GFQT[PEQ_N].PEQ_T];
                CommunicationFactory.communication.SendCommand(input, command, value, ReadWriteEnums.WriteCtl);
            }
            IsChanged = true;
        }



        /// <summary>
        /// Copies a band's enabled state to the global list and sends it as a number under
        /// DynamicType.Start plus 10 per band.
        /// </summary>
        private void ChannelEnabledChanged(object obj)
        {
            if (!IsChanged) return;
            int num = Convert.ToInt32(obj.ToString());
            GlobalParameter.Instance.DynamicEqualizationParameters[num].ChannelEnabled = DynamicEqualizationParameters[num].ChannelEnabled;
            if (CommunicationFactory.communication.IsOnline)
            {
                byte input = (byte)AudioChannels.DSEE;

                var command = (byte)(DynamicType.Start + num * 10);

                ushort[] value = [(ushort)DynamicEqualizationParameters[num].ChannelEnabled];
                CommunicationFactory.communication.SendCommand(input, command, value, ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// Ratio goes out unscaled under DynamicType.Ratio plus 10 per band.
        /// </summary>
        private void DynamicRatioChanged(object obj)
        {
            if (!IsChanged) return;
            var num = Convert.ToInt32(obj.ToString());
            GlobalParameter.Instance.DynamicEqualizationParameters[num].DynamicRatio = DynamicEqualizationParameters[num].DynamicRatio;
            if (CommunicationFactory.communication.IsOnline)
            {
                byte input = (byte)AudioChannels.DSEE;
                var command = (byte)(DynamicType.Ratio + num * 10);

                ushort value = (ushort)DynamicEqualizationParameters[num].DynamicRatio;
                ushort[] values = [value];
                CommunicationFactory.communication.SendCommand(input, command, values, ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// Release time goes out unscaled under DynamicType.Release plus 10 per band.
        /// </summary>
        private void RealseTimeChanged(object obj)
        {
            if (!IsChanged) return;
            var num = Convert.ToInt32(obj.ToString());
            GlobalParameter.Instance.DynamicEqualizationParameters[num].RealseTime = DynamicEqualizationParameters[num].RealseTime;
            if (CommunicationFactory.communication.IsOnline)
            {
                byte input = (byte)AudioChannels.DSEE;
                var command = (byte)(DynamicType.Release + num * 10);

                ushort value = (ushort)DynamicEqualizationParameters[num].RealseTime;
                ushort[] values = [value];
                CommunicationFactory.communication.SendCommand(input, command, values, ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// StartTime is sent under the Attack code plus 10 per band, unscaled.
        /// </summary>
        private void StartTimeChanged(object obj)
        {
            if (!IsChanged) return;
            var num = Convert.ToInt32(obj.ToString());
            GlobalParameter.Instance.DynamicEqualizationParameters[num].StartTime = DynamicEqualizationParameters[num].StartTime;
            if (CommunicationFactory.communication.IsOnline)
            {
                byte input = (byte)AudioChannels.DSEE;
                var command = (byte)(DynamicType.Attack + num * 10);

                ushort value = (ushort)DynamicEqualizationParameters[num].StartTime;
                ushort[] values = [value];
                CommunicationFactory.communication.SendCommand(input, command, values, ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// The threshold is shifted by +60 before sending, so -20 is sent as 40 and -60 as 0.
        /// </summary>
        private void StartupLevelChanged(object obj)
        {
            if (!IsChanged) return;
            int num = Convert.ToInt32(obj.ToString());

            GlobalParameter.Instance.DynamicEqualizationParameters[num].StartupLevel = DynamicEqualizationParameters[num].StartupLevel;
            if (CommunicationFactory.communication.IsOnline)
            {
                byte input = (byte)AudioChannels.DSEE;
                var command = (byte)(DynamicType.Threshold + num * 10);

                ushort[] value = [(ushort)(DynamicEqualizationParameters[num].StartupLevel+60)];
                CommunicationFactory.communication.SendCommand(input, command, value, ReadWriteEnums.WriteCtl);
            }
        }
    }
}
