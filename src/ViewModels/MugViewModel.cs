/*
 * Keeps the music channel's equalizer, shelf filters, input source, gains, pitch shift and stereo
 * linking on screen in step with the shared GlobalParameter store, and writes each user edit to
 * the device. Every edit handler takes the same path. A bound command fires, and the edited value
 * in EQParam or MusicParameters is rounded or clamped and copied into GlobalParameter, into one
 * channel's AllEQParam entry or both depending on MusicStereoSync. Only when the link is online is
 * the value encoded as a table index or fixed-step count and sent with SendCommand.
 * UpdateControlRegion and UpdateData go the other way, refreshing the view from GlobalParameter
 * while IsChanged is false so that handlers triggered by those updates return without sending, and
 * the spectrum commands start, stop, pause or restart the sound capture service and persist their
 * switches in Settings.
 */
using BespokeFusion;
using BlankApp.Common;
using BlankApp.Enums;
using BlankApp.Events;
using BlankApp.helps;
using BlankApp.Models;
using BlankApp.Properties;
using BlankApp.Service;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace BlankApp.ViewModels
{
    /// <summary>
    /// View model for the music screen; most edit handlers do nothing unless IsChanged is true, and
    /// every device write is skipped while the link is offline.
    /// </summary>
    public class MugViewModel : BindableBase
    {

        private EQModel eQParam;
        /// <summary>
        /// Gate shared by the handlers: false while the view model itself writes bound properties,
        /// so commands raised by those writes return early. Handlers that change several values
        /// clear it themselves and set it back to true at the end. It stays false until the
        /// constructor finishes.
        /// </summary>
        public bool IsChanged { get; set; }

        public IEventAggregator Aggregator { get; }
        /// <summary>
        /// Default centre frequencies of the 15 bands, lowest first; used to build EQParam and to
        /// restore each band's Freq on reset, so its length must match the band count.
        /// </summary>
        public float[] frequencies = { 
            20.5f, 31.9f, 50.6f, 80.3f, 125, 198, 315, 
            490, 721, 1240, 1920, 3050, 4940, 7550, 12000 
        };

        private ISoundCaptureSerive soundCaptureSerive;
        /// <summary>
        /// Band last chosen through PEQ_N, set by SelectedToItem.
        /// </summary>
        private GFQModel selectedItem;
        public GFQModel SelectedItem
        {
            get { return selectedItem; }
            set {
                selectedItem = value;
                RaisePropertyChanged("SelectedItem");
            }
        }

        /// <summary>
        /// Which band page is shown: 0 shows bands 1 to 10 and 1 shows bands 11 to 15; set by
        /// EQChanged and reapplied after every refresh.
        /// </summary>
        private int _EQType;

        public int EQType
        {
            get { return _EQType; }
            set { _EQType = value; RaisePropertyChanged("EQType"); }
        }
        public EQModel EQParam
        {
            get { return eQParam; }
            set { eQParam = value; RaisePropertyChanged("EQParam"); }
        }
        private ObservableCollection<string> musicInputSource;
        public ObservableCollection<string> MusicInputSource
        {
            get
            { return musicInputSource; }
            set
            {
                musicInputSource = value;
                RaisePropertyChanged("MusicInputSource");
            }
        }
        /// <summary>
        /// Zero-based index of the band last edited, or -1 before any edit; the L_VAL and LType
        /// handlers store 100 and the H_VAL handler stores 200, values that skip band selection but
        /// still reach SetPEQColor.
        /// </summary>
        private int pEQ_N = -1;
        public int PEQ_N
        {
            get
            { return pEQ_N; }
            set
            {
                // Setting it selects the band and flips to its page before SetPEQColor recolours
                // the points, so an edit to band 12 (index 11) switches the view to the page with
                // bands 11 to 15.
                pEQ_N = value;
                SelectedToItem();
                GQFTColor.SetPEQColor(EQParam, value);
                RaisePropertyChanged("PEQ_N");
            }
        }

        /// <summary>
        /// Only indices 0 to 99 select a band; index 9 keeps the first page while index 10 and
        /// above move to the second page.
        /// </summary>
        private void SelectedToItem()
        {
            if (EQParam != null) { 
                if (PEQ_N >= 0 && PEQ_N < 100)
                {
                    SelectedItem = EQParam.GFQT[pEQ_N];
                    if (PEQ_N >= 10)
                    {
                        EQChanged("EQ_11_15");
                    }
                    else
                    {
                        EQChanged("EQ_1_10");
                    }
                }
            }
        }

        /// <summary>
        /// True while the running capture is paused; persisted in Settings.CaptureSpectrum by the
        /// spectrum commands.
        /// </summary>
        private bool isCapture;

        public bool IsCapture
        {
            get { return isCapture; }
            set
            {
                isCapture = value;
                RaisePropertyChanged("IsCapture");
            }
        }
        /// <summary>
        /// Starts from the persisted switch; UpdateControlRegion reloads it and OpenOrCloseSpectrum
        /// writes it back.
        /// </summary>
        private bool spectrumOnOff = Settings.Default.SpectrumOnOff;

        public bool SpectrumOnOff
        {
            get { return spectrumOnOff; }
            set
            {
                spectrumOnOff = value;
                RaisePropertyChanged("SpectrumOnOff");
            }
        }
        private int _MusicMode;

        public int MusicMode
        {
            get { return _MusicMode; }
            set { _MusicMode = value; RaisePropertyChanged("MusicMode"); }
        }
        public DelegateCommand OpenOrCloseSpectrumCommand { set; get; }
        public DelegateCommand CaptureSpectrumCommand { set; get; }
        public DelegateCommand MusicStereoSyncCommand { set; get; }
        public DelegateCommand<object> GainValueChangedCommand { set; get; }
        public DelegateCommand<object> PEQ_TChangedCommand { set; get; }
        public DelegateCommand<object> FreqValueChangedCommand { set; get; }
        public DelegateCommand<object> QValueChangedCommand { set; get; }
        public DelegateCommand ResetChangedCommand { set; get; }
        public DelegateCommand ByPassChangedCommand { set; get; }
        public DelegateCommand<object> EQChangedCommand { set; get; }
        public DelegateCommand MusicInputChoiceChangedCommand { set; get; }
        public DelegateCommand MusicInputGainChangedCommand { set; get; }
        public DelegateCommand PitchShiftChangedCommand { set; get; }

        public DelegateCommand LTypeChangedCommand { set; get; }

        public DelegateCommand L_VALChangedCommand { set; get; }

        public DelegateCommand HTypeChangedCommand { set; get; }

        public DelegateCommand H_VALChangedCommand { set; get; }
        public DelegateCommand MusicGainChangedCommand { set; get; }
        public DelegateCommand PitchShiftOnOffChangedCommand { set; get; }

        /// <summary>
        /// Volume of the currently selected input; only inputs 3, 4 and 5 load or store it.
        /// </summary>
        private double musicGain;
        public double MusicGain
        {
            get { return musicGain; }
            set
            {
                musicGain = value;
                RaisePropertyChanged("MusicGain");
            }
        }
        /// <summary>
        /// Edited copy of the music settings; handlers copy the changed field into
        /// GlobalParameter.Instance.MusicParameters before sending.
        /// </summary>
        private MusicModel _MusicParameters;

        public MusicModel MusicParameters
        {
            get { return _MusicParameters; }
            set { _MusicParameters = value; RaisePropertyChanged("MusicParameters"); }
        }
        /// <summary>
        /// Starts true and is set from LRIndependent on each refresh.
        /// </summary>
        private bool isVisibility = true;

        public bool IsVisibility
        {
            get { return isVisibility; }
            set { isVisibility = value; RaisePropertyChanged("IsVisibility"); }
        }
        /// <summary>
        /// Builds the input list, creates the 15-band model, wires commands and events, then copies
        /// the stored band values in with UpdateData; IsChanged becomes true only at the end, so
        /// nothing set during construction is sent.
        /// </summary>
        public MugViewModel(IEventAggregator Aggregator, ISoundCaptureSerive soundCaptureSerive)
        {
            MusicParameters = new MusicModel();
            // Entries follow the order of MusicInputStr, so MusicInputChoice 3, 4 and 5 are OPT1,
            // BLE and USB, the three inputs that keep their own volume.
            MusicInputSource = new ObservableCollection<string>() {
                Application.Current.TryFindResource("Auto") as string ,
                Application.Current.TryFindResource("RCA1") as string ,
                Application.Current.TryFindResource("RCA2") as string ,
                Application.Current.TryFindResource("OPT1") as string ,
                Application.Current.TryFindResource("BLE") as string ,
                Application.Current.TryFindResource("USB") as string ,
            };
            this.Aggregator = Aggregator;

            this.soundCaptureSerive = soundCaptureSerive;

            // Fifteen bands seeded from frequencies; the name is also the key for chart refresh
            // events and the capture service module name.
            EQParam = GlobalParameter.Instance.CreateEQParam(15, frequencies, 2, 2);
            EQParam.Name = "MusicView";
            // Any band property change republishes the chart refresh event for this view,
            // including changes made during reloads.
            EQParam.GFQT.ItemChanged += (object e, EventArgs s) =>
            {
                Aggregator.GetEvent<UpdateChatViewEvent>().Publish(EQParam.Name);
            };
            PitchShiftOnOffChangedCommand = new DelegateCommand(PitchShiftOnOffChanged);
            ResetChangedCommand = new DelegateCommand(ResetChanged);
            MusicGainChangedCommand = new DelegateCommand(MusicGainChanged);
            ByPassChangedCommand = new DelegateCommand(ByPassChanged);
            GainValueChangedCommand = new DelegateCommand<object>(GainValueChanged);
            PEQ_TChangedCommand = new DelegateCommand<object>(PEQ_TChanged);
            FreqValueChangedCommand = new DelegateCommand<object>(FreqValueChanged);
            QValueChangedCommand = new DelegateCommand<object>(QValueChanged);
            EQChangedCommand = new DelegateCommand<object>(EQChanged);
            LTypeChangedCommand = new DelegateCommand(LTypeChanged);
            L_VALChangedCommand = new DelegateCommand(L_VALChanged);
            HTypeChangedCommand = new DelegateCommand(HTypeChanged);
            H_VALChangedCommand = new DelegateCommand(H_VALChanged);
            MusicInputChoiceChangedCommand = new DelegateCommand(MusicInputChoiceChanged);
            MusicInputGainChangedCommand = new DelegateCommand(MusicInputGainChanged);
            PitchShiftChangedCommand = new DelegateCommand(PitchShiftChanged);
            MusicStereoSyncCommand = new DelegateCommand(MusicStereoSync);
            // Reload from the store whenever this region is updated, and again when DataHandler
            // finishes initialisation.
            Aggregator.UpdateControlRegion(UpdateControlRegion, "MusicView");
            CaptureSpectrumCommand = new DelegateCommand(CaptureSpectrum);
            OpenOrCloseSpectrumCommand = new DelegateCommand(OpenOrCloseSpectrum);
            DataHandler.FinishInitEvent += DataHandler_FinishInitEvent;
            DataHandler.UpdataLevelEvent += DataHandler_UpdataLevelEvent;
            // On a language change the input list is rebuilt from resources for the first
            // MusicInputNum + 1 inputs. Clearing the list can drop the bound selection, so the
            // stored choice is put back afterwards. IsChanged is false meanwhile, so a command
            // raised by the reselection does not resend the choice.
            Settings.Default.PropertyChanged += (sender, e) =>
            {

                if (e.PropertyName == "Lang")
                {
                    IsChanged = false;
                    MusicInputSource.Clear();
                    for (int i = 0; i <= GlobalParameter.Instance.MusicInputNum; i++)
                    {
                        MusicInputSource.Add(Application.Current.TryFindResource(MusicInputStr[i]) as string);
                    }
                    MusicParameters.MusicInputChoice = GlobalParameter.Instance.MusicParameters.MusicInputChoice;
                    IsChanged = true;
                }
            };
            UpdateData();
            IsChanged = true;
        }

        private void PitchShiftOnOffChanged()
        {
            // Returns while a reload runs; the guard is cleared during the send so nothing it
            // triggers writes again.
            if (!IsChanged) return;

            IsChanged = false;
            byte id = 2;

            GlobalParameter.Instance.MusicParameters.PitchShiftOnOff = MusicParameters.PitchShiftOnOff;
            if (Link.CommunicationFactory.communication.IsOnline)
            {
                byte ch = 0;
                // Pitch shift on/off goes under id 2 on channel 0, sent as its numeric value.
                Link.CommunicationFactory.communication.SendCommand(ch, id,
                    new ushort[] { (ushort)(MusicParameters.PitchShiftOnOff) },
                    ReadWriteEnums.WriteCtl);
            }
            IsChanged = true;
        }

        /// <summary>
        /// Resource keys for the input names, indexed by MusicInputChoice; refreshes read entries 0
        /// through MusicInputNum, so that count must stay within this array.
        /// </summary>
        private readonly string[] MusicInputStr = { "Auto", "RCA1", "RCA2", "OPT1", "BLE", "USB" };
        /// <summary>
        /// Switches the band page by setting EQVisibility on all AmountOfDot bands: "EQ_11_15"
        /// shows indices 10 to 14 and hides the rest, and any other argument, including null, shows
        /// indices 0 to 9.
        /// </summary>
        private void EQChanged(object obj)
        {
            if ((string)obj == "EQ_11_15")
            {
                EQType = 1;
                for (int i = 0; i < EQParam.AmountOfDot; i++)
                {
                    EQParam.GFQT[i].EQVisibility = i >= 10 ? Visibility.Visible : Visibility.Collapsed;
                }
            }
            else
            {
                EQType = 0;
                for (int i = 0; i < EQParam.AmountOfDot; i++)
                {
                    EQParam.GFQT[i].EQVisibility = i >= 10 ? Visibility.Collapsed : Visibility.Visible;
                }
            }
        }

        private void DataHandler_UpdataLevelEvent(object sender, UpdateLevelEventArgs e)
        {
            // Device level reports carry pitch shift in element 10 offset by 7, so a reading of 7
            // gives 0 and 0 gives -7; PitchShiftChanged applies the reverse offset when sending.
            MusicParameters.PitchShift = e.Level[10] - 7;
            GlobalParameter.Instance.MusicParameters.PitchShift = MusicParameters.PitchShift;
        }

        /// <summary>
        /// Snaps the gain to 0.5 steps, stores it as the volume of the current input and sends it
        /// as the count of 0.5 steps above -10.
        /// </summary>
        private void MusicGainChanged()
        {
            if (!IsChanged) return;
            byte id = 1;
            // Math.Round rounds halves to even here, so 1.3 becomes 1.5 (2.6 rounds to 3) but 1.25
            // becomes 1.0 (2.5 rounds to 2).
            MusicGain = Math.Round(MusicGain / 0.5) * 0.5;
            // Inputs 3, 4 and 5 each keep their own stored volume and id; any other input keeps id
            // 1 and stores nothing.
            switch (MusicParameters.MusicInputChoice)
            {
                case 3:
                    GlobalParameter.Instance.MusicParameters.OpticalFiberVolume = MusicGain;
                    id = 1;
                    break;
                case 4:
                    GlobalParameter.Instance.MusicParameters.BluetoothInputVolume = MusicGain;
                    id = 93;
                    break;
                case 5:
                    GlobalParameter.Instance.MusicParameters.USBtoothInputVolume = MusicGain;
                    id = 94;
                    break;
                default:
                    break;
            }
            if (Link.CommunicationFactory.communication.IsOnline)
            {
                byte ch = 0;
                // A gain of 2.5 is sent as (2.5 + 10) / 0.5 = 25, and -10 as 0.
                var gainStep = (ushort)(Math.Round((MusicGain + 10) / 0.5));

                Link.CommunicationFactory.communication.SendCommand(ch, id,
                    new ushort[] { gainStep },
                    ReadWriteEnums.WriteCtl);
            }

        }

        /// <summary>
        /// Once DataHandler has finished initialisation the whole screen is reloaded from the
        /// store.
        /// </summary>
        private void DataHandler_FinishInitEvent(object sender, EventArgs e)
        {
            UpdateControlRegion(null);
        }
        /// <summary>
        /// Reloads every control from GlobalParameter with IsChanged false, so controls whose bound
        /// commands fire during the reload send nothing. The shelf values always come from channel
        /// 0, the bypass from the link mode's channel (1 in mode 2), and the per-input volume is
        /// loaded only for inputs 3 to 5.
        /// </summary>
        private void UpdateControlRegion(MenuModel obj)
        {

            IsChanged = false;
            MusicInputSource.Clear();
            for (int i = 0; i <= GlobalParameter.Instance.MusicInputNum; i++)
            {
                MusicInputSource.Add(Application.Current.TryFindResource(MusicInputStr[i]) as string);
            }
            MusicParameters.PitchShiftOnOff = GlobalParameter.Instance.MusicParameters.PitchShiftOnOff;
            SpectrumOnOff = Settings.Default.SpectrumOnOff;
            // The capture service is tagged with this view's name only when the spectrum is on.
            if (SpectrumOnOff)
            {
                soundCaptureSerive.ModuleName = EQParam.Name;
            }
            IsCapture = Settings.Default.CaptureSpectrum;

            MusicParameters.MusicInputChoice = GlobalParameter.Instance.MusicParameters.MusicInputChoice;
            MusicParameters.MusicStereoSync = GlobalParameter.Instance.MusicParameters.MusicStereoSync;

            EQParam.H_VAL = GlobalParameter.Instance.AllEQParam[0].H_VAL;
            EQParam.HType = GlobalParameter.Instance.AllEQParam[0].HType;
            EQParam.L_VAL = GlobalParameter.Instance.AllEQParam[0].L_VAL;
            EQParam.LType = GlobalParameter.Instance.AllEQParam[0].LType;
            EQParam.ByBass = GlobalParameter.Instance.AllEQParam[MusicParameters.MusicStereoSync == 2 ? 1 : 0].ByBass;
            IsVisibility = GlobalParameter.Instance.LRIndependent;
            MusicParameters.InputGain = GlobalParameter.Instance.MusicParameters.InputGain;
            switch (MusicParameters.MusicInputChoice)
            {
                case 3:
                    MusicGain = GlobalParameter.Instance.MusicParameters.OpticalFiberVolume;
                    break;
                case 4:
                    MusicGain = GlobalParameter.Instance.MusicParameters.BluetoothInputVolume;
                    break;
                case 5:
                    MusicGain = GlobalParameter.Instance.MusicParameters.USBtoothInputVolume;
                    break;
                default:
                    break;
            }
            // UpdateData copies each band's stored EQVisibility, so the page chosen by EQType is
            // reapplied after it.
            UpdateData();
            if (EQType == 1)
            {
                for (int i = 0; i < EQParam.AmountOfDot; i++)
                {
                    EQParam.GFQT[i].EQVisibility = i >= 10 ? Visibility.Visible : Visibility.Collapsed;
                }
            }
            else if (EQType == 0)
            {
                for (int i = 0; i < EQParam.AmountOfDot; i++)
                {
                    EQParam.GFQT[i].EQVisibility = i >= 10 ? Visibility.Collapsed : Visibility.Visible;
                }
            }
            IsChanged = true;
        }
        /// <summary>
        /// Copies the stored bands into EQParam for the current link mode. In mode 0 it first
        /// copies channel 0's bands over channel 1 in the store and then shows channel 0. Mode 1
        /// shows channel 0, mode 2 shows channel 1, and any other value changes nothing. It neither
        /// sends nor touches IsChanged.
        /// </summary>
        private void UpdateData()
        {
            switch (MusicParameters.MusicStereoSync)
            {
                case 0:
                    for (int i = 0; i < EQParam.AmountOfDot; i++)
                    {
                        GlobalParameter.Instance.AllEQParam[1].GFQT[i].QValue = GlobalParameter.Instance.AllEQParam[0].GFQT[i].QValue;
                        GlobalParameter.Instance.AllEQParam[1].GFQT[i].SValue = GlobalParameter.Instance.AllEQParam[0].GFQT[i].SValue;
                        GlobalParameter.Instance.AllEQParam[1].GFQT[i].Gain = GlobalParameter.Instance.AllEQParam[0].GFQT[i].Gain;
                        GlobalParameter.Instance.AllEQParam[1].GFQT[i].PEQ_T = GlobalParameter.Instance.AllEQParam[0].GFQT[i].PEQ_T;
                        GlobalParameter.Instance.AllEQParam[1].GFQT[i].Freq = GlobalParameter.Instance.AllEQParam[0].GFQT[i].Freq;
                        EQParam.GFQT[i].PEQ_T = GlobalParameter.Instance.AllEQParam[0].GFQT[i].PEQ_T;
                        // For types 2 and 3 the view's QValue is loaded from the stored SValue
                        // instead of QValue, so the one Q control shows whichever of the two
                        // values the band's type uses.
                        if (EQParam.GFQT[i].PEQ_T == 3 || EQParam.GFQT[i].PEQ_T == 2)
                        {
                            EQParam.GFQT[i].QValue = GlobalParameter.Instance.AllEQParam[0].GFQT[i].SValue;
                        }
                        else
                        {
                            EQParam.GFQT[i].QValue = GlobalParameter.Instance.AllEQParam[0].GFQT[i].QValue;
                        }
                        EQParam.GFQT[i].Gain = GlobalParameter.Instance.AllEQParam[0].GFQT[i].Gain;
                        EQParam.GFQT[i].Freq = GlobalParameter.Instance.AllEQParam[0].GFQT[i].Freq;
                        EQParam.GFQT[i].EQVisibility = GlobalParameter.Instance.AllEQParam[0].GFQT[i].EQVisibility;
                    }
                    break;
                case 1:
                    for (int i = 0; i < EQParam.AmountOfDot; i++)
                    {
                        EQParam.GFQT[i].PEQ_T = GlobalParameter.Instance.AllEQParam[0].GFQT[i].PEQ_T;
                        if (EQParam.GFQT[i].PEQ_T == 3 || EQParam.GFQT[i].PEQ_T == 2)
                        {
                            EQParam.GFQT[i].QValue = GlobalParameter.Instance.AllEQParam[0].GFQT[i].SValue;
                        }
                        else
                        {
                            EQParam.GFQT[i].QValue = GlobalParameter.Instance.AllEQParam[0].GFQT[i].QValue;
                        }
                        EQParam.GFQT[i].Gain = GlobalParameter.Instance.AllEQParam[0].GFQT[i].Gain;
                        EQParam.GFQT[i].Freq = GlobalParameter.Instance.AllEQParam[0].GFQT[i].Freq;
                        EQParam.GFQT[i].EQVisibility = GlobalParameter.Instance.AllEQParam[0].GFQT[i].EQVisibility;
                    }
                    break;
                case 2:
                    for (int i = 0; i < EQParam.AmountOfDot; i++)
                    {
                        EQParam.GFQT[i].PEQ_T = GlobalParameter.Instance.AllEQParam[1].GFQT[i].PEQ_T;
                        if (EQParam.GFQT[i].PEQ_T == 3 || EQParam.GFQT[i].PEQ_T == 2)
                        {
                            EQParam.GFQT[i].QValue = GlobalParameter.Instance.AllEQParam[1].GFQT[i].SValue;
                        }
                        else
                        {
                            EQParam.GFQT[i].QValue = GlobalParameter.Instance.AllEQParam[1].GFQT[i].QValue;
                        }
                        EQParam.GFQT[i].Gain = GlobalParameter.Instance.AllEQParam[1].GFQT[i].Gain;
                        EQParam.GFQT[i].Freq = GlobalParameter.Instance.AllEQParam[1].GFQT[i].Freq;
                        EQParam.GFQT[i].EQVisibility = GlobalParameter.Instance.AllEQParam[1].GFQT[i].EQVisibility;
                    }
                    break;
            }
        }

        /// <summary>
        /// Reloads the bands for the newly chosen mode, then sends the link flag inverted: mode 0
        /// sends 1 and modes 1 and 2 send 0. The store is updated last; UpdateData reads the view's
        /// own mode, so this order is enough.
        /// </summary>
        private void MusicStereoSync()
        {
            if (!IsChanged) return;
            IsChanged = false;


            UpdateData();
            if (Link.CommunicationFactory.communication.IsOnline)
            {
                byte ch = 0;
                Link.CommunicationFactory.communication.SendCommand(ch, MusicLeftParameterId.MusicLRSync,
                    new ushort[] { (ushort)(MusicParameters.MusicStereoSync == 0 ? 1 : 0) },
                    ReadWriteEnums.WriteCtl);
            }
            GlobalParameter.Instance.MusicParameters.MusicStereoSync = MusicParameters.MusicStereoSync;
            IsChanged = true;
        }

        /// <summary>
        /// 增益调整
        /// </summary>
        private void GainValueChanged(object num)
        {
            // The argument is the one-based band number from the view; the handler returns on null
            // or while a reload is in progress.
            if (num == null || !IsChanged) return;
            IsChanged = false;

            // Setting PEQ_N also selects the band and shows its page; IsChanged is already false,
            // so nothing triggered by that sends.
            PEQ_N = Convert.ToInt32(num.ToString()) - 1;

            // Snaps the gain to 0.2 steps: 3.33 / 0.2 = 16.65, rounded to 17, gives 3.4.
            EQParam.GFQT[PEQ_N].Gain = (float)(Math.Round(EQParam.GFQT[PEQ_N].Gain / 0.2) * 0.2);

            // Mode 0 writes both channels in the store; modes 1 and 2 write the channel at index
            // mode - 1.
            if (MusicParameters.MusicStereoSync != 0 )
            {
                GlobalParameter.Instance.AllEQParam[MusicParameters.MusicStereoSync - 1].GFQT[PEQ_N].Gain = EQParam.GFQT[PEQ_N].Gain;
            }
            else
            {
                GlobalParameter.Instance.AllEQParam[0].GFQT[PEQ_N].Gain = EQParam.GFQT[PEQ_N].Gain;
                GlobalParameter.Instance.AllEQParam[1].GFQT[PEQ_N].Gain = EQParam.GFQT[PEQ_N].Gain;
            }
            // The value sent is the count of 0.2 steps above -24: -24 gives 0, 0 gives 120 and 24
            // gives 240.
            ushort index = (ushort)(Math.Round((EQParam.GFQT[PEQ_N].Gain + 24) / 0.2));
            if (Link.CommunicationFactory.communication.IsOnline)
            {
                //计算增益  增益值0.2的步进  数值范围 -24-24
                index = (ushort)(Math.Round((EQParam.GFQT[PEQ_N].Gain + 24) / 0.2));
                // Modes 0 and 1 send on channel 0, and mode 2 on channel 1.
                byte ch = 0;
                if (MusicParameters.MusicStereoSync != 0)
                {
                    ch = (byte)(MusicParameters.MusicStereoSync - 1);
                }
                // Each band takes five consecutive ids, at offsets 0 type, 1 frequency, 2 gain, 3
                // QValue and 4 SValue. Channel 0 starts at 10 and channel 1 at 0, so band 3 (index
                // 2) writes its gain to id 22 on channel 0 or to id 12 on channel 1.
                byte id = (byte)(12 + PEQ_N * 5);  //偏移 F Q T 
                if (2 == MusicParameters.MusicStereoSync)
                {
                    id = (byte)(2 + PEQ_N * 5);
                }

                Link.CommunicationFactory.communication.SendCommand(ch, id, new ushort[] { index }, ReadWriteEnums.WriteCtl);
            }
            IsChanged = true;
        }
        /// <summary>
        /// Q值调整
        /// </summary>
        private void QValueChanged(object obj)
        {
            if (obj == null || !IsChanged) return;
            IsChanged = false;
            PEQ_N = Convert.ToInt32(obj.ToString()) - 1;

            // Types 0 and 1 keep the value in QValue and send it to offset 3. Every other type,
            // including 2 and 3, keeps it in SValue, clamped to at most 2, and sends it to offset
            // 4.
            if (EQParam.GFQT[PEQ_N].PEQ_T == 0 || EQParam.GFQT[PEQ_N].PEQ_T == 1)
            {
                if (MusicParameters.MusicStereoSync != 0)
                {
                    GlobalParameter.Instance.AllEQParam[MusicParameters.MusicStereoSync - 1].GFQT[PEQ_N].QValue = EQParam.GFQT[PEQ_N].QValue;
                }
                else
                {
                    GlobalParameter.Instance.AllEQParam[0].GFQT[PEQ_N].QValue = EQParam.GFQT[PEQ_N].QValue;
                    GlobalParameter.Instance.AllEQParam[1].GFQT[PEQ_N].QValue = EQParam.GFQT[PEQ_N].QValue;
                }

                if (Link.CommunicationFactory.communication.IsOnline)
                {
                    // The device receives the position of the nearest entry in EQ_QTab, not the
                    // value itself.
                    ushort index = (ushort)GlobalParameter.Instance.FindClosestIndex(EQParam.GFQT[PEQ_N].QValue
                        , ValuesTab.EQ_QTab);
                    byte ch = 0;
                    if (MusicParameters.MusicStereoSync != 0)
                    {
                        ch = (byte)(MusicParameters.MusicStereoSync - 1);
                    }
                    // Q sits at offset 3: id 13 + 5 × index on channel 0 or 3 + 5 × index on
                    // channel 1.
                    byte id = (byte)(13 + PEQ_N * 5);
                    if (2 == MusicParameters.MusicStereoSync)
                    {
                        id = (byte)(3 + PEQ_N * 5);
                    }
                    Link.CommunicationFactory.communication.SendCommand(ch, id
                        , new ushort[] { index }, ReadWriteEnums.WriteCtl);
                }

            }
            else
            {
                // Values of 2 or more are clamped to 2 in the view before they are stored and
                // sent.
                if (EQParam.GFQT[PEQ_N].QValue >= 2f) { EQParam.GFQT[PEQ_N].QValue = 2f; }
                if (MusicParameters.MusicStereoSync != 0)
                {
                    GlobalParameter.Instance.AllEQParam[MusicParameters.MusicStereoSync - 1].GFQT[PEQ_N].SValue = EQParam.GFQT[PEQ_N].QValue;
                }
                else
                {
                    GlobalParameter.Instance.AllEQParam[0].GFQT[PEQ_N].SValue = EQParam.GFQT[PEQ_N].QValue;
                    GlobalParameter.Instance.AllEQParam[1].GFQT[PEQ_N].SValue = EQParam.GFQT[PEQ_N].QValue;
                }
                if (Link.CommunicationFactory.communication.IsOnline)
                {
                    ushort index = (ushort)GlobalParameter.Instance.FindClosestIndex(EQParam.GFQT[PEQ_N].QValue
                        , ValuesTab.EQ_QTab);
                    byte ch = 0;
                    if (MusicParameters.MusicStereoSync != 0)
                    {
                        ch = (byte)(MusicParameters.MusicStereoSync - 1);
                    }
                    // SValue sits at offset 4: band 1 uses id 14 on channel 0 or id 4 on channel
                    // 1.
                    byte id = (byte)(14 + PEQ_N * 5);
                    if (2 == MusicParameters.MusicStereoSync)
                    {
                        id = (byte)(4 + PEQ_N * 5);
                    }
                    Link.CommunicationFactory.communication.SendCommand(ch, id
                        , new ushort[] { index }, ReadWriteEnums.WriteCtl);
                }

            }
            IsChanged = true;
        }
        /// <summary>
        /// 调整频率 
        /// </summary>
        private void FreqValueChanged(object obj)
        {
            // Unlike the gain and Q handlers, this one does not clear IsChanged while it runs.
            if (obj == null || !IsChanged) return;
            PEQ_N = Convert.ToInt32(obj.ToString()) - 1;
            if (MusicParameters.MusicStereoSync != 0)
            {
                GlobalParameter.Instance.AllEQParam[MusicParameters.MusicStereoSync - 1].GFQT[PEQ_N].Freq = EQParam.GFQT[PEQ_N].Freq;
            }
            else
            {
                GlobalParameter.Instance.AllEQParam[0].GFQT[PEQ_N].Freq = EQParam.GFQT[PEQ_N].Freq;
                GlobalParameter.Instance.AllEQParam[1].GFQT[PEQ_N].Freq = EQParam.GFQT[PEQ_N].Freq;
            }
            if (Link.CommunicationFactory.communication.IsOnline)
            {
                byte ch = 0;
                if (MusicParameters.MusicStereoSync != 0)
                {
                    ch = (byte)(MusicParameters.MusicStereoSync - 1);
                }
                // Frequency sits at offset 1: band 1 uses id 11 on channel 0 or id 1 on channel 1.
                byte id = (byte)(11 + PEQ_N * 5);
                if (2 == MusicParameters.MusicStereoSync)
                {
                    id = (byte)(1 + PEQ_N * 5);
                }
                // Sends the index of the nearest FreqTable entry, so a frequency between entries
                // goes out as the closer one.
                Link.CommunicationFactory.communication.SendCommand(
                    ch,
                    id,
                    new ushort[] { (ushort)GlobalParameter.Instance.FindClosestIndex(EQParam.GFQT[PEQ_N].Freq,
                        ValuesTab.FreqTable)},
                        ReadWriteEnums.WriteCtl);
            }
        }
        /// <summary>
        /// 调整滤波器类型
        /// </summary>
        private void PEQ_TChanged(object obj)
        {
            // Stores the new type, then reloads the view's Q from the stored SValue or QValue to
            // match that type. A band switched between types 0/1 and 2/3 therefore shows the value
            // its new type last had.
            if (obj == null || !IsChanged) return;

            PEQ_N = Convert.ToInt32(obj.ToString()) - 1;
            if (MusicParameters.MusicStereoSync != 0)
            {
                GlobalParameter.Instance.AllEQParam[MusicParameters.MusicStereoSync - 1].GFQT[PEQ_N].PEQ_T = EQParam.GFQT[PEQ_N].PEQ_T;
            }
            else
            {
                GlobalParameter.Instance.AllEQParam[0].GFQT[PEQ_N].PEQ_T = EQParam.GFQT[PEQ_N].PEQ_T;
                GlobalParameter.Instance.AllEQParam[1].GFQT[PEQ_N].PEQ_T = EQParam.GFQT[PEQ_N].PEQ_T;
            }
            // In mode 0 the value is read from channel 0, the channel UpdateData copies from in
            // that mode.
            if (EQParam.GFQT[PEQ_N].PEQ_T == 3 || EQParam.GFQT[PEQ_N].PEQ_T == 2)
            {
                if (MusicParameters.MusicStereoSync != 0)
                {
                    EQParam.GFQT[PEQ_N].QValue = GlobalParameter.Instance.AllEQParam[MusicParameters.MusicStereoSync - 1].GFQT[PEQ_N].SValue;
                }
                else
                {
                    EQParam.GFQT[PEQ_N].QValue = GlobalParameter.Instance.AllEQParam[0].GFQT[PEQ_N].SValue;
                }
            }
            else
            {
                if (MusicParameters.MusicStereoSync != 0)
                {
                    EQParam.GFQT[PEQ_N].QValue = GlobalParameter.Instance.AllEQParam[MusicParameters.MusicStereoSync - 1].GFQT[PEQ_N].QValue;
                }
                else
                {
                    EQParam.GFQT[PEQ_N].QValue = GlobalParameter.Instance.AllEQParam[0].GFQT[PEQ_N].QValue;
                }
            }
            if (Link.CommunicationFactory.communication.IsOnline)
            {
                byte ch = 0;
                if (MusicParameters.MusicStereoSync != 0)
                {
                    ch = (byte)(MusicParameters.MusicStereoSync - 1);
                }
                // Type sits at offset 0: id 10 + 5 × index on channel 0 or 5 × index on channel 1,
                // so band 15 uses id 80 or 70.
                byte id = (byte)(10 + PEQ_N * 5);
                if (2 == MusicParameters.MusicStereoSync)
                {
                    id = (byte)(PEQ_N * 5);
                }
                Link.CommunicationFactory.communication.SendCommand(
                    ch,
                    id,
                    new ushort[] { (ushort)(EQParam.GFQT[PEQ_N].PEQ_T) }, ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// Redraws the chart, stores the bypass flag for the channel or channels of the current
        /// mode, and sends it as 1 or 0 under id 9.
        /// </summary>
        private void ByPassChanged()
        {
            if (!IsChanged) return;
            Aggregator.GetEvent<UpdateChatViewEvent>().Publish(EQParam.Name);
            if (MusicParameters.MusicStereoSync != 0)
            {
                GlobalParameter.Instance.AllEQParam[MusicParameters.MusicStereoSync - 1].ByBass = EQParam.ByBass;
            }
            else
            {
                GlobalParameter.Instance.AllEQParam[0].ByBass = EQParam.ByBass;
                GlobalParameter.Instance.AllEQParam[1].ByBass = EQParam.ByBass;
            }

            if (Link.CommunicationFactory.communication.IsOnline)
            {
                byte ch = 0;
                if (MusicParameters.MusicStereoSync != 0)
                {
                    ch = (byte)(MusicParameters.MusicStereoSync - 1);
                }
                byte id = 9;
                Link.CommunicationFactory.communication.SendCommand(ch, id
                    , new ushort[] { (ushort)(EQParam.ByBass ? 1 : 0) }, ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// Restores every band to type 1, Q and SValue 1, gain 0 and its default frequency, both in
        /// the view and in the store for the channel or channels of the current mode. IsChanged is
        /// false throughout, so the many property changes send nothing. The device then gets a
        /// single reset command instead of per-band writes.
        /// </summary>
        private void ResetChanged()
        {
            IsChanged = false;
            for (int i = 0; i < EQParam.AmountOfDot; i++)
            {
                EQParam.GFQT[i].QValue = 1;
                EQParam.GFQT[i].SValue = 1;
                EQParam.GFQT[i].Gain = 0;
                EQParam.GFQT[i].PEQ_T = 1;
                EQParam.GFQT[i].Freq = frequencies[i];
                if (MusicParameters.MusicStereoSync != 0)
                {
                    GlobalParameter.Instance.AllEQParam[MusicParameters.MusicStereoSync - 1].GFQT[i].QValue = 1;
                    GlobalParameter.Instance.AllEQParam[MusicParameters.MusicStereoSync - 1].GFQT[i].SValue = 1;
                    GlobalParameter.Instance.AllEQParam[MusicParameters.MusicStereoSync - 1].GFQT[i].Gain = 0;
                    GlobalParameter.Instance.AllEQParam[MusicParameters.MusicStereoSync - 1].GFQT[i].PEQ_T = 1;
                    GlobalParameter.Instance.AllEQParam[MusicParameters.MusicStereoSync - 1].GFQT[i].Freq = frequencies[i];
                }
                else
                {
                    for (int j = 0; j < 2; j++)
                    {
                        GlobalParameter.Instance.AllEQParam[j].GFQT[i].QValue = 1;
                        GlobalParameter.Instance.AllEQParam[j].GFQT[i].SValue = 1;
                        GlobalParameter.Instance.AllEQParam[j].GFQT[i].Gain = 0;
                        GlobalParameter.Instance.AllEQParam[j].GFQT[i].PEQ_T = 1;
                        GlobalParameter.Instance.AllEQParam[j].GFQT[i].Freq = frequencies[i];
                    }
                }
            }

            if (Link.CommunicationFactory.communication.IsOnline)
            {
                byte ch = 0;
                if (MusicParameters.MusicStereoSync != 0)
                {
                    // Channel 1 only in mode 2, as in the per-band handlers.
                    ch = MusicParameters.MusicStereoSync == 2 ? (byte)1 : (byte)0;
                }
                // Here the reset code goes in the first argument and the channel in the second,
                // the reverse of the band writes.
                Link.CommunicationFactory.communication.SendCommand((AudioChannels.EqualizerReset)
                    , ch, new ushort[] { 1 }, ReadWriteEnums.WriteCtl);
            }
            IsChanged = true;
        }
        /// <summary>
        /// The toggle has already changed IsCapture when this runs. True pauses the running capture
        /// and false restarts it, and the setting is saved only when the service is started. With
        /// the spectrum off the toggle is cleared and an error is shown.
        /// </summary>
        private void CaptureSpectrum()
        {
            try
            {
                if (!SpectrumOnOff)
                {
                    IsCapture = false;
                    // NLogConfig.Lang 0 selects the first text of each message pair, any other
                    // value the English one.
                    string message = NLogConfig.Lang == 0 ? "未打开频谱" : "Spectrum not opened.";
                    string title = NLogConfig.Lang == 0 ? "错误" : "Error";
                    BespokeFusion.MaterialMessageBox.ShowError(message, title, false);
                    return;
                }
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
                string message = NLogConfig.Lang == 0 ? "捕捉频谱出错" : "Error capturing spectrum.";
                string title = NLogConfig.Lang == 0 ? "错误" : "Error";
                BespokeFusion.MaterialMessageBox.ShowError(message, title, false);
            }
        }
        /// <summary>
        /// Acts on the already changed SpectrumOnOff. On sets the module name before starting
        /// capture; off clears the capture toggle, stops the service and saves that toggle. Either
        /// way the switch is saved and ShowSpectrumEvent is published with it.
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
                    IsCapture = false;
                    soundCaptureSerive.Stop();
                    Settings.Default.CaptureSpectrum = IsCapture;
                }
                Settings.Default.SpectrumOnOff = SpectrumOnOff;
                Aggregator.GetEvent<ShowSpectrumEvent>().Publish(SpectrumOnOff);
            }
            catch (Exception)
            {
                // Any failure switches the spectrum off both in the view and in Settings, so later
                // reloads also show it off.
                SpectrumOnOff = false;
                Settings.Default.SpectrumOnOff = false;
                string message = NLogConfig.Lang == 0 ? "找不到录音设备" : "Recording device not found.";
                string title = NLogConfig.Lang == 0 ? "错误" : "Error";
                BespokeFusion.MaterialMessageBox.ShowError(message, title, false);
            }
        }
        /// <summary>
        /// PEQ_N 200 skips band selection but is passed to the colour highlight. Shelf settings are
        /// stored on channel 0 only and always sent on channel 0; this value goes as the nearest
        /// FreqTable index under id 7.
        /// </summary>
        private void H_VALChanged()
        {
            if (!IsChanged) return;
            PEQ_N = 200;
            Aggregator.GetEvent<UpdateChatViewEvent>().Publish(EQParam.Name);

            GlobalParameter.Instance.AllEQParam[0].H_VAL = EQParam.H_VAL;
            if (Link.CommunicationFactory.communication.IsOnline)
            {
                byte ch = 0;
                Link.CommunicationFactory.communication.SendCommand(ch, (byte)7,
                    new ushort[] { (ushort)GlobalParameter.Instance.FindClosestIndex(EQParam.H_VAL, ValuesTab.FreqTable) },
                    ReadWriteEnums.WriteCtl);
            }
        }
        /// <summary>
        /// Sends the type value unchanged under id 6; unlike the other shelf handlers it leaves
        /// PEQ_N as it was.
        /// </summary>
        private void HTypeChanged()
        {
            if (!IsChanged) return;
            Aggregator.GetEvent<UpdateChatViewEvent>().Publish(EQParam.Name);
            GlobalParameter.Instance.AllEQParam[0].HType = EQParam.HType;
            if (Link.CommunicationFactory.communication.IsOnline)
            {
                byte ch = 0;
                Link.CommunicationFactory.communication.SendCommand(ch, (byte)6,
                    new ushort[] { (ushort)(EQParam.HType) },
                    ReadWriteEnums.WriteCtl);
            }
        }
        /// <summary>
        /// Works like the H_VAL handler, but with PEQ_N 100 and id 5, the value again sent as the
        /// nearest FreqTable index.
        /// </summary>
        private void L_VALChanged()
        {
            if (!IsChanged) return;
            PEQ_N = 100;
            Aggregator.GetEvent<UpdateChatViewEvent>().Publish(EQParam.Name);
            GlobalParameter.Instance.AllEQParam[0].L_VAL = EQParam.L_VAL;
            if (Link.CommunicationFactory.communication.IsOnline)
            {
                byte ch = 0;
                Link.CommunicationFactory.communication.SendCommand(ch, (byte)5,
                    new ushort[] { (ushort)GlobalParameter.Instance.FindClosestIndex(EQParam.L_VAL, ValuesTab.FreqTable)},
                    ReadWriteEnums.WriteCtl);
            }
        }
        /// <summary>
        /// Sends the type unchanged under id 4 and, like the L_VAL handler, sets PEQ_N to 100 for
        /// the highlight.
        /// </summary>
        private void LTypeChanged()
        {
            if (!IsChanged) return;
            PEQ_N = 100;
            Aggregator.GetEvent<UpdateChatViewEvent>().Publish(EQParam.Name);
           
            GlobalParameter.Instance.AllEQParam[0].LType = EQParam.LType;
            if (Link.CommunicationFactory.communication.IsOnline)
            {
                byte ch = 0;
                Link.CommunicationFactory.communication.SendCommand(ch, (byte)4,
                    new ushort[] { (ushort)(EQParam.LType) },
                    ReadWriteEnums.WriteCtl);
            }
        }
        /// <summary>
        /// Sends pitch shift offset by 7 so that -7 maps to 0: -7 gives 0 and +3 gives 10. The
        /// level report subtracts the same 7 when reading it back.
        /// </summary>
        private void PitchShiftChanged()
        {
            if (!IsChanged) return;
            GlobalParameter.Instance.MusicParameters.PitchShift = MusicParameters.PitchShift;
            if (Link.CommunicationFactory.communication.IsOnline)
            {
                byte ch = 0;
                Link.CommunicationFactory.communication.SendCommand(ch, MusicLeftParameterId.PitchShift,
                    new ushort[] { (ushort)(MusicParameters.PitchShift + 7) },
                    ReadWriteEnums.WriteCtl);
            }
        }
        /// <summary>
        /// Sent as the count of 0.5 steps above -10, like MusicGain: -10 gives 0 and 0 gives 20.
        /// The value is not snapped first, so 0.3 is sent as Math.Round(20.6) = 21.
        /// </summary>
        private void MusicInputGainChanged()
        {
            if (!IsChanged) return;
            GlobalParameter.Instance.MusicParameters.InputGain = MusicParameters.InputGain;
            if (Link.CommunicationFactory.communication.IsOnline)
            {
                byte ch = 0;
                Link.CommunicationFactory.communication.SendCommand(ch, MusicLeftParameterId.InputGain,
                    new ushort[] { (ushort)(Math.Round((MusicParameters.InputGain + 10) / 0.5)) },
                    ReadWriteEnums.WriteCtl);
            }
        }
        /// <summary>
        /// IsChanged is false while MusicGain is reloaded for inputs 3 to 5, so the gain control's
        /// command does not resend. Other inputs leave MusicGain showing its previous value. The
        /// choice index is sent unchanged after the store is updated.
        /// </summary>
        private void MusicInputChoiceChanged()
        {
            if (!IsChanged) return;
            IsChanged = false;
            GlobalParameter.Instance.MusicParameters.MusicInputChoice = MusicParameters.MusicInputChoice;

            switch (MusicParameters.MusicInputChoice)
            {
                case 3:
                    MusicGain = GlobalParameter.Instance.MusicParameters.OpticalFiberVolume;
                    break;
                case 4:
                    MusicGain = GlobalParameter.Instance.MusicParameters.BluetoothInputVolume;
                    break;
                case 5:
                    MusicGain = GlobalParameter.Instance.MusicParameters.USBtoothInputVolume;
                    break;
                default:
                    break;
            }
            if (Link.CommunicationFactory.communication.IsOnline)
            {
                byte ch = 0;
                Link.CommunicationFactory.communication.SendCommand(ch, MusicLeftParameterId.MusicInputChoice,
                    new ushort[] { (ushort)(MusicParameters.MusicInputChoice) },
                    ReadWriteEnums.WriteCtl);
            }
            IsChanged = true;
        }
    }
}
