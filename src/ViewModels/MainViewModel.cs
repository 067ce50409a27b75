/*
 * Runs the output-channel editing screen. It keeps one working equalizer (EQParam) and one set of
 * output values (OutPutParameters), fills them from the shared GlobalParameter slots that
 * GetListIndex picks, and on each user change writes the new value back to those slots and sends
 * it through CommunicationFactory.communication when the device is online. UpdateControlRegion
 * picks the channel group and its menu entries, then UpdateData loads the view. Every write
 * handler shares IsChanged as a guard: it is false while values are being pushed, so a handler
 * fired in that window returns early. Level meters and spectrum capture run beside this through
 * DataHandler and ISoundCaptureSerive.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using BlankApp.Common;
using BlankApp.Enums;
using BlankApp.Events;
using BlankApp.helps;
using BlankApp.Link;
using BlankApp.Models;
using BlankApp.Service;

using BespokeFusion;

using Prism.Commands;
using Prism.Events;
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Regions;

namespace BlankApp.ViewModels
{
    /// <summary>
    /// A slot number n from GetListIndex addresses three things at once:
    /// GlobalParameter.Instance.OutPutParameters[n], GlobalParameter.Instance.AllEQParam[n + 8] and
    /// device source id n + 8. For example, slot 0 keeps its equalizer in AllEQParam[8] and its
    /// commands go to source 8, and slot 6 uses AllEQParam[14] and source 14. Every handler below
    /// converts between these three forms by adding or subtracting 8, so they must stay consistent.
    /// </summary>
    public class MainViewModel : BindableBase
    {
        /// <summary>
        /// When this is false, every write handler returns without storing or sending anything. It
        /// starts false, so nothing is written until UpdateData has run once and set it true.
        /// Handlers that clear it themselves set it back to true before they return.
        /// </summary>
        public bool IsChanged
        {
            get; set;
        }
        /// <summary>
        /// ReturnsSelectedToItem sets this to EQParam.GFQT[PEQ_N] whenever PEQ_N names a band in
        /// the 0 to 99 range.
        /// </summary>
        public GFQModel SelectedItem
        {
            get { return selectedItem; }
            set
            {
                selectedItem = value;
                RaisePropertyChanged();

            }
        }
        public IEventAggregator Aggregator { get; }
        /// <summary>
        /// Mirrors GlobalParameter.Instance.MusicParameters.AutoOrManual. A value of 0 disables the
        /// controls through IsEnabled, and any other value enables them. It starts at 1 until
        /// UpdateControlRegion or the UpdataAutoSingDiscoEvent handler reloads it.
        /// </summary>
        public int AutoOrManual
        {
            get { return autoOrManual; }
            set
            {
                autoOrManual = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Six output entries in a fixed order that the code indexes directly: 0 LeftMusic (Num 0),
        /// 1 RightMusic (Num 2), 2 Sub (Num 10), 3 Center (Num 8), 4 LeftSurround (Num 4), 5
        /// RightSurround (Num 6). Num is the slot used in mode 0, and mode 1 uses Num + 1.
        /// </summary>
        public ObservableCollection<MenuModel> MenuModels
        {
            get { return menuModels; }
            set
            {
                menuModels = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// GetListIndex derives the slot numbers from this entry's Num and NameSpace. If it changes
        /// without a following UpdateData, the view still shows the values of the previous slot
        /// while new writes go to the new one.
        /// </summary>
        public MenuModel CurrentModel
        {
            get { return currentModel; }
            set
            {
                currentModel = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// A value of 1 shows the bands at indices 7 to 9 and hides the rest, and 0 shows indices 0
        /// to 6. UpdateData applies this again after every load, so it overrides the visibility
        /// copied from the stored equalizer.
        /// </summary>
        public int EQType
        {
            get { return _EQType; }
            set
            {
                _EQType = value;
                RaisePropertyChanged();
            }
        }
        private EQModel eQParam;
       

        /// <summary>
        /// The working copy that the controls bind to. Write handlers read the user's new value
        /// from it and copy that value into the AllEQParam slots, and UpdateData copies the stored
        /// values back into it.
        /// </summary>
        public EQModel EQParam
        {
            get { return eQParam; }
            set { eQParam = value; RaisePropertyChanged(); }
        }
        private GFQModel selectedItem;

        /// <summary>
        /// OpenOrCloseSpectrum starts and stops this service, and CaptureSpectrum pauses or
        /// restarts it.
        /// </summary>
        private ISoundCaptureSerive soundCaptureSerive;
        /// <summary>
        /// One default frequency per band index. It is used when EQParam is created and again by
        /// ResetChanged, which reads frequencies[i] for every band, so the band count must not
        /// exceed these ten entries.
        /// </summary>
        public float[] frequencies = new float[] { 20.5f, 36.5f, 65f, 116f, 206f, 367f, 655f, 1170f, 2080f, 3700f };
        public DelegateCommand OpenOrCloseSpectrumCommand { get; set; }
        public DelegateCommand<object> GainValueChangedCommand { get; set; }
        public DelegateCommand<object> VolChangedCommand { get; set; }
        public DelegateCommand<object> PhaseChangedCommand { get; set; }
        public DelegateCommand MuteValueChangedCommand { get; set; }

        public DelegateCommand<object> PEQ_TChangedCommand { get; set; }

        public DelegateCommand<object> FreqValueChangedCommand { get; set; }

        public DelegateCommand<object> QValueChangedCommand { get; set; }

        public DelegateCommand ResetChangedCommand { get; set; }
        public DelegateCommand ByPassChangedCommand { get; set; }


        public DelegateCommand<MenuModel> MainModeCommand { get; set; }

        public DelegateCommand<object> MuteChangedCommand { get; set; }
        public DelegateCommand<object> DelayChangedCommand { get; set; }
        public DelegateCommand OutPutStereoSyncChangedCommand { get; set; }
        public DelegateCommand OutPutModeChangedCommand { get; set; }
        public DelegateCommand AutoOrManualChangedCommand { get; set; }

        public DelegateCommand StartTimeChangedCommand { get; set; }
        public DelegateCommand StartupLevelChangedCommand { get; set; }
        public DelegateCommand RealseTimeChangedCommand { get; set; }
        public DelegateCommand DynamicRatioChangedCommand { get; set; }
        public DelegateCommand LTypeChangedCommand { get; set; }
        public DelegateCommand L_VALChangedCommand { get; set; }
        public DelegateCommand HTypeChangedCommand { get; set; }
        public DelegateCommand H_VALChangedCommand { get; set; }
        public DelegateCommand CaptureSpectrumCommand { get; set; }
        public DelegateCommand<object> EQChangedCommand { get; set; }
        private int autoOrManual = 1;
        private ObservableCollection<MenuModel> menuModels;
        private MenuModel currentModel;
        private int _EQType;
        private OutPutModel _OutPutParameters;

        public OutPutModel OutPutParameters
        {
            get { return _OutPutParameters; }
            set { _OutPutParameters = value; RaisePropertyChanged(); }
        }
        /// <summary>
        /// True for the stereo outputs (group 1, and the surround entries of group 3), where
        /// UpdateData loads LDelay and RDelay. It is false for Center and Sub, which load the
        /// single Delay instead.
        /// </summary>
        public bool IsVisibility
        {
            get { return isVisibility; }
            set { isVisibility = value; RaisePropertyChanged(); }
        }
        /// <summary>
        /// For the stereo outputs this is taken from GlobalParameter.Instance.LRIndependent; for
        /// Center and Sub it is always false.
        /// </summary>
        public bool IsHideSync
        {
            get { return isHideSync; }
            set { isHideSync = value; RaisePropertyChanged(); }
        }
        /// <summary>
        /// UpdateControlRegion sets this true only for group 2, where the Sub entry is the only
        /// visible one.
        /// </summary>
        public bool IsShowSub
        {
            get { return isShowSub; }
            set { isShowSub = value; RaisePropertyChanged(); }
        }
        /// <summary>
        /// Meter values written by DataHandler_UpdataLevelEvent. Both meters start at -80.
        /// </summary>
        public int LeftLevel
        {
            get { return leftLevel; }
            set { leftLevel = value; RaisePropertyChanged(); }
        }
        public int RightLevel
        {
            get { return rightLevel; }
            set { rightLevel = value; RaisePropertyChanged(); }
        }

        /// <summary>
        /// The module that UpdateControlRegion sets. Its ModedulName (for example OUTPUT1) chooses
        /// which level entries feed the meters. It stays null until the first UpdateControlRegion
        /// call, and until then the level handler ignores every event.
        /// </summary>
        public MenuModel MenuModel { get; private set; }

        private bool isVisibility = true;
        private bool isShowSub;
        private bool isHideSync = true;
        /// <summary>
        /// The group number parsed from the module name. Group 1 shows the two music entries, group
        /// 2 shows Sub, and group 3 shows Center and the surround pair. It stays 0 until
        /// UpdateControlRegion runs; with 0, GetListIndex falls through its switch and returns only
        /// slot 0.
        /// </summary>
        private int CurrentChannal;
        private int leftLevel = -80;
        private int rightLevel = -80;
        private bool mute;
        private double lDelay;
        private double rDelay;
        private double delay;
        private bool isCapture;


        /// <summary>
        /// The 0-based index of the band being edited. L_VALChanged and LTypeChanged set it to 100,
        /// and H_VALChanged sets it to 200. Those values fall outside 0 to 99, so SelectedToItem
        /// selects nothing, but they still reach GQFTColor.SetPEQColor. The setter runs both calls
        /// before it raises the change notification.
        /// </summary>
        public int PEQ_N
        {
            get { return pEQ_N; }
            set
            {
                pEQ_N = value;
                SelectedToItem();
                GQFTColor.SetPEQColor(EQParam, value);
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The on/off toggle in the view. It is true when the numeric OutPutParameters.Mute is not
        /// zero. MuteChanged reads it to decide whether to restore the remembered mute value or
        /// write 0.
        /// </summary>
        public bool Mute
        {
            get { return mute; }
            set { mute = value; RaisePropertyChanged(); }
        }
        /// <summary>
        /// The left and right delays of the stereo pair being edited. UpdateData loads LDelay from
        /// the left slot n and RDelay from slot n + 2, which is where DelayChanged stores them.
        /// </summary>
        public double LDelay
        {
            get { return lDelay; }
            set { lDelay = value; RaisePropertyChanged(); }
        }
        public double RDelay
        {
            get { return rDelay; }
            set { rDelay = value; RaisePropertyChanged(); }
        }
        /// <summary>
        /// The single delay used by Center and Sub, stored in their own slot.
        /// </summary>
        public double Delay
        {
            get { return delay; }
            set { delay = value; RaisePropertyChanged(); }
        }

        /// <summary>
        /// Builds the menu, the working equalizer and all the commands, then hooks up the level
        /// event, the region callback and the auto/sing-dance event. It loads no slot itself:
        /// nothing is shown from the stored values, or written, until UpdateControlRegion picks a
        /// group and calls UpdateData.
        /// </summary>
        public MainViewModel(IEventAggregator Aggregator, ISoundCaptureSerive soundCaptureSerive)
        {
            this.Aggregator = Aggregator;
            this.soundCaptureSerive = soundCaptureSerive;
            OutPutParameters = new OutPutModel();
            CurrentModel = new MenuModel();
            // Each title comes from the application resources and is null when the key is missing.
            // The order and Num values set here are read by position throughout the class.
            MenuModels = new ObservableCollection<MenuModel>
            {
                new MenuModel(){ Title= global::System.Windows.Application.Current.TryFindResource("LeftMusic") as string, Num=0,NameSpace="LeftMusic"},
                new MenuModel(){ Title=global::System.Windows.Application.Current.TryFindResource("RightMusic") as string , Num=2,NameSpace="RightMusic"},
                new MenuModel(){ Title= global::System.Windows.Application.Current.TryFindResource("Sub") as string, Num=10,NameSpace="Sub"},
                new MenuModel(){ Title=global::System.Windows.Application.Current.TryFindResource("Center") as string , Num=8,NameSpace="Center"},
                new MenuModel(){ Title= global::System.Windows.Application.Current.TryFindResource("LeftSurround") as string, Num=4,NameSpace="LeftSurround"},
                new MenuModel(){ Title=global::System.Windows.Application.Current.TryFindResource("RightSurround") as string , Num=6,NameSpace="RightSurround"},

            };
            // When the Lang setting changes, reads the menu titles and the labels for the current
            // group again so the text follows the current resource dictionary. The titles are
            // updated by position, which relies on the order built above.
            Properties.Settings.Default.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "Lang")
                {
                    if (CurrentChannal == 1)
                    {
                        VolumeName = global::System.Windows.Application.Current.TryFindResource("OutPutVol") as string;
                        SYNC = global::System.Windows.Application.Current.TryFindResource("LRSYNC") as string;
                    }
                    else if (CurrentChannal == 3)
                    {
                        VolumeName = global::System.Windows.Application.Current.TryFindResource("SurroundVol") as string;
                        SYNC = global::System.Windows.Application.Current.TryFindResource("SurroundSync") as string;

                    }
                    MenuModels[0].Title = global::System.Windows.Application.Current.TryFindResource("LeftMusic") as string;
                    MenuModels[1].Title = global::System.Windows.Application.Current.TryFindResource("RightMusic") as string;
                    MenuModels[2].Title = global::System.Windows.Application.Current.TryFindResource("Sub") as string;
                    MenuModels[3].Title = global::System.Windows.Application.Current.TryFindResource("Center") as string;
                    MenuModels[4].Title = global::System.Windows.Application.Current.TryFindResource("LeftSurround") as string;
                    MenuModels[5].Title = global::System.Windows.Application.Current.TryFindResource("RightSurround") as string;
                }
            };

            // Starts on the LeftMusic entry. UpdateControlRegion replaces this choice once the
            // group is known.
            CurrentModel = MenuModels[0];
            CurrentModel.IsSelected = true;

            // Ten bands at the default frequencies. The name MainView identifies this equalizer in
            // UpdateChatViewEvent and is also used as the capture ModuleName when the spectrum is
            // on.
            EQParam = GlobalParameter.Instance.CreateEQParam(10, frequencies, 0, 0);


            EQParam.Name = "MainView";
            // Any change to a band item publishes the equalizer name, so UpdateChatViewEvent
            // subscribers learn that this equalizer changed.
            EQParam.GFQT.ItemChanged += (e, s) =>
            {
                Aggregator.GetEvent<UpdateChatViewEvent>().Publish(EQParam.Name);
            };

            VolChangedCommand = new DelegateCommand<object>(VolChanged);
            PhaseChangedCommand = new DelegateCommand<object>(PhaseChanged);
            MuteChangedCommand = new DelegateCommand<object>(MuteChanged);
            MuteValueChangedCommand = new DelegateCommand(MuteValueChanged);

            DelayChangedCommand = new DelegateCommand<object>(DelayChanged);
            OutPutStereoSyncChangedCommand = new DelegateCommand(OutPutStereoSyncChanged);
            OutPutModeChangedCommand = new DelegateCommand(OutPutModeChanged);
            AutoOrManualChangedCommand = new DelegateCommand(AutoOrManualChanged);
            MainModeCommand = new DelegateCommand<MenuModel>(MainModeChanged);

            StartTimeChangedCommand = new DelegateCommand(StartTimeChanged);
            StartupLevelChangedCommand = new DelegateCommand(StartupLevelChanged);
            RealseTimeChangedCommand = new DelegateCommand(RealseTimeChanged);
            DynamicRatioChangedCommand = new DelegateCommand(DynamicRatioChanged);
            GainValueChangedCommand = new DelegateCommand<object>(GainValueChanged);
            PEQ_TChangedCommand = new DelegateCommand<object>(PEQ_TChanged);
            FreqValueChangedCommand = new DelegateCommand<object>(FreqValueChanged);
            QValueChangedCommand= new DelegateCommand<object>(QValueChanged);
            LTypeChangedCommand = new DelegateCommand(LTypeChanged);

            L_VALChangedCommand = new DelegateCommand(L_VALChanged);
            HTypeChangedCommand = new DelegateCommand(HTypeChanged);
            H_VALChangedCommand = new DelegateCommand(H_VALChanged);
            ResetChangedCommand = new DelegateCommand(ResetChanged);
            ByPassChangedCommand = new DelegateCommand(ByPassChanged);

            CaptureSpectrumCommand = new DelegateCommand(CaptureSpectrum);
            OpenOrCloseSpectrumCommand = new DelegateCommand(OpenOrCloseSpectrum);
            EQChangedCommand = new DelegateCommand<object>(EQChanged);

            // Device level data drives the meters. The handler ignores events until MenuModel has
            // been set.
            DataHandler.UpdataLevelEvent += DataHandler_UpdataLevelEvent;
            // Passes UpdateControlRegion to Extensions.UpdateControlRegion under the name
            // MainView. That callback is what sets MenuModel and CurrentChannal, so every later
            // slot lookup depends on it having run.
            Extensions.UpdateControlRegion(Aggregator, UpdateControlRegion, "MainView");
            // When the sing/dance mode or the auto/manual choice changes elsewhere, both are
            // reloaded from GlobalParameter and the view is refreshed. The refresh is needed
            // because the mode decides which slot GetListIndex returns.
            Aggregator.GetEvent<UpdataAutoSingDiscoEvent>().Subscribe((arg) =>
            {
                OutPutParameters.OutPutMode = GlobalParameter.Instance.MusicParameters.SingingOrDancingMode;
                IsEnabled = GlobalParameter.Instance.MusicParameters.AutoOrManual != 0;
                AutoOrManual = GlobalParameter.Instance.MusicParameters.AutoOrManual;
                UpdateData();
            });

        }

        /// <summary>
        /// Stores a new numeric mute value for the first current slot, both in the live parameters
        /// and in TempMuteValue so that MuteChanged can restore it later. The Mute toggle is then
        /// updated and the value is sent to address 11. For example, slot 4 sends to source 12.
        /// </summary>
        private void MuteValueChanged()
        {
            if (!IsChanged) return;
            // Adding 8 turns the slot into its source id, and subtracting 8 below turns it back
            // into the slot number.
            byte ListIndexValue = (byte)(GetListIndex()[0] + 8);
            GlobalParameter.Instance.OutPutParameters[ListIndexValue - 8].Mute = OutPutParameters.Mute;
            GlobalParameter.Instance.TempMuteValue[ListIndexValue - 8] = OutPutParameters.Mute;
            Mute = OutPutParameters.Mute != 0;
            if (CommunicationFactory.communication.IsOnline)
            {
                byte index = 11;
                ushort[] BinaryDatas = [OutPutParameters.Mute];
                CommunicationFactory.communication.SendCommand(ListIndexValue, index, BinaryDatas, ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// Switches which entry of the group is edited. The choice is kept by NameSpace for groups
        /// 1 and 3 so that UpdateControlRegion can select it again later. UpdateData must run after
        /// CurrentModel changes because GetListIndex reads it. The other entries are then
        /// deselected, leaving only this one selected.
        /// </summary>
        private void MainModeChanged(MenuModel menuModel)
        {
            CurrentModel = menuModel;
            if (1 == CurrentChannal)
            {
                MainOutPutSelect = CurrentModel.NameSpace;
            }
            else if (3 == CurrentChannal)
            {
                CenterOrSurround = CurrentModel.NameSpace;
            }
            UpdateData();
            for (int i = 0; i < 6; i++)
            {
                if (MenuModels[i] != menuModel)
                {
                    MenuModels[i].IsSelected = false;
                }
            }
            menuModel.IsSelected = true;

        }

        /// <summary>
        /// Switches the visible band group. The string EQ_8_10 shows indices 7 to 9; any other
        /// string, or null, shows indices 0 to 6. An argument that is not a string throws on the
        /// cast.
        /// </summary>
        private void EQChanged(object obj)
        {

            if ((string)obj == "EQ_8_10")
            {
                EQType = 1;
                for (int i = 0; i < EQParam.AmountOfDot; i++)
                {
                    EQParam.GFQT[i].EQVisibility = i >= 7 ? Visibility.Visible : Visibility.Collapsed;
                }
            }
            else
            {
                EQType = 0;
                for (int i = 0; i < EQParam.AmountOfDot; i++)
                {
                    EQParam.GFQT[i].EQVisibility = i >= 7 ? Visibility.Collapsed : Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Selects band PEQ_N and shows the group that contains it. For example, PEQ_N 8 selects
        /// GFQT[8] and shows indices 7 to 9, while PEQ_N 3 shows indices 0 to 6. Values below 0, or
        /// of 100 and above, leave the selection unchanged.
        /// </summary>
        private void SelectedToItem()
        {

            if (EQParam != null && PEQ_N >= 0 && PEQ_N < 100)
            {
                SelectedItem = EQParam.GFQT[pEQ_N];
                if (PEQ_N >= 7)
                {

                    EQChanged("EQ_8_10");
                }
                else
                {

                    EQChanged("EQ_1_7");
                }
            }
        }

        /// <summary>
        /// Starts at -1, which SelectedToItem ignores.
        /// </summary>
        private int pEQ_N = -1;


        /// <summary>
        /// Turns raw level entries into meter values according to the module. OUTPUT1 reads entries
        /// 4 and 5, OUTPUT2 reads 8 and 9, OUTPUT3 reads entry 6 and OUTPUT4 reads entry 7; the
        /// last two update only RightLevel. The value is -80 plus half the raw entry, using integer
        /// division, so raw 140 and raw 141 both give -10. A result below -14 is shown as -13 (raw
        /// 20 gives -70, shown as -13), and a raw 0 is shown as -18.
        /// </summary>
        private void DataHandler_UpdataLevelEvent(object sender, UpdateLevelEventArgs e)
        {
            if (MenuModel != null)
            {
                switch (MenuModel.ModedulName)
                {
                    case "OUTPUT1":
                        if (e.Level[4] != 0)
                        {
                            var level = -80 + (e.Level[4] / 2);
                            LeftLevel = level < -14 ? -13 : level;
                        }
                        else
                        {
                            LeftLevel = -18;
                        }
                        if (e.Level[5] != 0)
                        {
                            var level = -80 + (e.Level[5] / 2);
                            RightLevel = level < -14 ? -13 : level;
                        }
                        else
                        {
                            RightLevel = -18;
                        }
                        break;
                    case "OUTPUT2":
                        if (e.Level[8] != 0)
                        {
                            var level = -80 + (e.Level[8] / 2);
                            LeftLevel = level < -14 ? -13 : level;
                        }
                        else
                        {
                            LeftLevel = -18;
                        }
                        if (e.Level[9] != 0)
                        {
                            var level = -80 + (e.Level[9] / 2);
                            RightLevel = level < -14 ? -13 : level;
                        }
                        else
                        {
                            RightLevel = -18;
                        }
                        break;
                    case "OUTPUT3":
                        if (e.Level[6] != 0)
                        {
                            var level = -80 + (e.Level[6] / 2);
                            RightLevel = level < -14 ? -13 : level;
                        }
                        else
                        {
                            RightLevel = -18;
                        }
                        break;
                    case "OUTPUT4":
                        if (e.Level[7] != 0)
                        {
                            var level = -80 + (e.Level[7] / 2);
                            RightLevel = level < -14 ? -13 : level;
                        }
                        else
                        {
                            RightLevel = -18;
                        }
                        break;

                    default:
                        break;
                }
            }
        }


        /// <summary>
        /// OutPutParameters.OutPutMode already holds the new mode here. UpdateData first loads the
        /// view from that mode's slots (mode 1 uses Num + 1). The mode is then sent to source 0 and
        /// stored in the global music parameters.
        /// </summary>
        private void OutPutModeChanged()
        {
            UpdateData();
            if (CommunicationFactory.communication.IsOnline)
            {
                ushort[] BinaryDatas = [(ushort)OutPutParameters.OutPutMode];
                CommunicationFactory.communication.SendCommand((byte)0, MusicLeftParameterId.SingDanceSelection, BinaryDatas, ReadWriteEnums.WriteCtl);
            }
            GlobalParameter.Instance.MusicParameters.SingingOrDancingMode = OutPutParameters.OutPutMode;
        }

        /// <summary>
        /// Loads the view again, enables the controls unless the value is 0, stores the value
        /// globally and sends it to source 0.
        /// </summary>
        private void AutoOrManualChanged()
        {
            UpdateData();
            IsEnabled = AutoOrManual != 0;
            GlobalParameter.Instance.MusicParameters.AutoOrManual = AutoOrManual;
            if (CommunicationFactory.communication.IsOnline)
            {
                ushort[] BinaryDatas = [(ushort)AutoOrManual];
                CommunicationFactory.communication.SendCommand((byte)0, MusicLeftParameterId.AutoManualSelection, BinaryDatas, ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// IsCapture holds the requested state: true pauses a running capture and false restarts
        /// it. When the spectrum is off, the request is refused and IsCapture is cleared. The
        /// setting is saved only when the service has been started. Any exception shows a message
        /// in Chinese when NLogConfig.Lang is 0, and in English otherwise.
        /// </summary>
        private void CaptureSpectrum()
        {
            try
            {
                if (!SpectrumOnOff)
                {
                    IsCapture = false;
                    string ErrorMessage01 = NLogConfig.Lang == 0 ? "未打开频谱" : "Spectrum not opened.";
                    string ErrorCaption = NLogConfig.Lang == 0 ? "错误" : "Error";
                    MaterialMessageBox.ShowError(ErrorMessage01, ErrorCaption);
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
                    Properties.Settings.Default.CaptureSpectrum = IsCapture;
                }
            }
            catch (Exception)
            {
                string ErrorMessage01 = NLogConfig.Lang == 0 ? "捕捉频谱出错" : "Error capturing spectrum.";
                string ErrorCaption = NLogConfig.Lang == 0 ? "错误" : "Error";
                MaterialMessageBox.ShowError(ErrorMessage01, ErrorCaption);
            }
        }

        /// <summary>
        /// Starts or stops capture to match SpectrumOnOff, naming the capture after this equalizer,
        /// then saves the on/off setting and publishes ShowSpectrumEvent. Turning capture off also
        /// clears and saves IsCapture. If starting or stopping throws, the switch and its saved
        /// setting are set back to off and a recording-device error is shown.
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

                    Properties.Settings.Default.CaptureSpectrum = IsCapture;
                }
                Properties.Settings.Default.SpectrumOnOff = SpectrumOnOff;

                Aggregator.GetEvent<ShowSpectrumEvent>().Publish(SpectrumOnOff);

            }
            catch (Exception)
            {
             
                SpectrumOnOff = false;
                Properties.Settings.Default.SpectrumOnOff = false;
                string ErrorMessage01 = NLogConfig.Lang == 0 ? "找不到录音设备" : "Recording device not found.";
                string ErrorCaption = NLogConfig.Lang == 0 ? "错误" : "Error";
                MaterialMessageBox.ShowError(ErrorMessage01, ErrorCaption);
            }
        }


        private bool isEnabled = true;
        public bool IsEnabled
        {
            get { return isEnabled; }
            set { isEnabled = value; RaisePropertyChanged(); }
        }
        /// <summary>
        /// Read from the saved setting when the object is built, and again in UpdateControlRegion.
        /// </summary>
        private bool spectrumOnOff = Properties.Settings.Default.SpectrumOnOff;
        private int selectedIndex;
        private string _SYNC;
        private string _VolumeName;

        public bool SpectrumOnOff
        {
            get { return spectrumOnOff; }
            set { spectrumOnOff = value; RaisePropertyChanged(); }
        }
        public bool IsCapture
        {
            get { return isCapture; }
            set { isCapture = value; RaisePropertyChanged(); }
        }

        /// <summary>
        /// num is the 1-based band number. The gain is snapped to steps of 0.2, copied to every
        /// linked slot, and sent as (gain + 24) / 0.2 to address 23 + 5 × band index. Each band
        /// takes five addresses starting at 21 + 5 × index: type, frequency, gain, QValue, then
        /// SValue. Example: band 3 set to 3.37 snaps to 3.4 and is sent as 137 to address 33.
        /// </summary>
        private void GainValueChanged(object num)
        {
            if (num == null) return;
            if (!IsChanged) return;
            IsChanged = false;
            PEQ_N = Convert.ToInt32(num.ToString()) - 1;
            var value = Math.Round((EQParam.GFQT[PEQ_N].Gain) / 0.2) * 0.2;
            EQParam.GFQT[PEQ_N].Gain = (float)value;

            var index = GetListIndex();
            foreach (var item in index)
            {
                GlobalParameter.Instance.AllEQParam[item + 8].GFQT[PEQ_N].Gain = EQParam.GFQT[PEQ_N].Gain;
            }
            if (CommunicationFactory.communication.IsOnline)
            {
                var data = Math.Round((EQParam.GFQT[PEQ_N].Gain + 24) / 0.2);
                byte sourceId = (byte)(index[0] + 8);
                var id = (byte)(23 + PEQ_N * 5);
                ushort[] BinaryDatas = [((ushort)data)];
                CommunicationFactory.communication.SendCommand(sourceId, id, BinaryDatas, ReadWriteEnums.WriteCtl);
            }

            IsChanged = true;
        }
        public int SelectedIndex
        {
            get { return selectedIndex; }
            set { selectedIndex = value; RaisePropertyChanged(); }

        }
        /// <summary>
        /// The last entry chosen in group 1 and in group 3, set by MainModeChanged.
        /// UpdateControlRegion matches them against NameSpace so that returning to a group selects
        /// that entry again.
        /// </summary>
        private string MainOutPutSelect = "LeftMusic";
        private string CenterOrSurround = "Center";

       

        public string SYNC
        {
            get { return _SYNC; }
            set { _SYNC = value; RaisePropertyChanged(); }
        }

        public string VolumeName { get => _VolumeName; set { _VolumeName = value; RaisePropertyChanged(nameof(VolumeName)); } }

        /// <summary>
        /// For types 0 and 1 the value is kept in QValue and sent to address 24 + 5 × index. For
        /// other types it is capped at 2, kept in SValue and sent to address 25 + 5 × index. The
        /// device receives the position of the nearest ValuesTab.EQ_QTab entry, not the value
        /// itself. Example: band 1 of type 2 with value 3 is capped to 2 and goes to address 25.
        /// </summary>
        private void QValueChanged(object obj)
        {
            if (obj == null) return;
            if (!IsChanged) return;
            IsChanged = false;
            PEQ_N = Convert.ToInt32(obj.ToString()) - 1;
            byte id = 0;
            var index = GetListIndex();


            if (EQParam.GFQT[PEQ_N].PEQ_T == 0 || EQParam.GFQT[PEQ_N].PEQ_T == 1)
            {
                foreach (var item in index)
                {
                    GlobalParameter.Instance.AllEQParam[item + 8].GFQT[PEQ_N].QValue = EQParam.GFQT[PEQ_N].QValue;
                }
                id = (byte)(24 + PEQ_N * 5);
            }
            else
            {
                if (EQParam.GFQT[PEQ_N].QValue >= 2)
                {
                    EQParam.GFQT[PEQ_N].QValue = 2;
                }
                foreach (var item in index)
                {
                    GlobalParameter.Instance.AllEQParam[item + 8].GFQT[PEQ_N].SValue = EQParam.GFQT[PEQ_N].QValue;
                }
                id = (byte)(25 + PEQ_N * 5);
            }
            if (CommunicationFactory.communication.IsOnline)
            {
                var num = GlobalParameter.Instance.FindClosestIndex(EQParam.GFQT[PEQ_N].QValue, ValuesTab.EQ_QTab);
                byte sourceId = (byte)(index[0] + 8);
                ushort[] BinaryDatas = [(ushort)num];
                CommunicationFactory.communication.SendCommand(sourceId, id, BinaryDatas, ReadWriteEnums.WriteCtl);
            }
            IsChanged = true;
        }

        /// <summary>
        /// Copies the band frequency to the linked slots and sends the index of the closest
        /// ValuesTab.FreqTable entry to address 22 + 5 × index. The local frequency is not rounded;
        /// only the value sent is turned into a table index.
        /// </summary>
        private void FreqValueChanged(object obj)
        {
            if (obj == null) return;
            if (!IsChanged) return;
            PEQ_N = Convert.ToInt32(obj.ToString()) - 1;
            var index = GetListIndex();
            foreach (var item in index)
            {
                GlobalParameter.Instance.AllEQParam[item + 8].GFQT[PEQ_N].Freq = EQParam.GFQT[PEQ_N].Freq;
            }
            if (CommunicationFactory.communication.IsOnline)
            {
                byte sourceId = (byte)(index[0] + 8);
                var id = (byte)(22 + PEQ_N * 5);
                ushort[] BinaryDatas = [(ushort)GlobalParameter.Instance.FindClosestIndex(EQParam.GFQT[PEQ_N].Freq, ValuesTab.FreqTable)];
                CommunicationFactory.communication.SendCommand(sourceId, id, BinaryDatas, ReadWriteEnums.WriteCtl);
            }

        }

        /// <summary>
        /// Stores the new type in the linked slots, then replaces the displayed value with the one
        /// the first slot keeps for the new type: SValue for types 2 and 3, QValue otherwise. A
        /// band therefore keeps two separate values, and switching type shows the matching one. The
        /// type itself goes to address 21 + 5 × index.
        /// </summary>
        private void PEQ_TChanged(object obj)
        {
            if (obj == null) return;
            if (!IsChanged) return;
            PEQ_N = Convert.ToInt32(obj.ToString()) - 1;
            var index = GetListIndex();
            foreach (var item in index)
            {
                GlobalParameter.Instance.AllEQParam[item + 8].GFQT[PEQ_N].PEQ_T = EQParam.GFQT[PEQ_N].PEQ_T;
            }
            if (EQParam.GFQT[PEQ_N].PEQ_T == 3 || EQParam.GFQT[PEQ_N].PEQ_T == 2)
            {
                EQParam.GFQT[PEQ_N].QValue = GlobalParameter.Instance.AllEQParam[index[0] + 8].GFQT[PEQ_N].SValue;
            }
            else
            {
                EQParam.GFQT[PEQ_N].QValue = GlobalParameter.Instance.AllEQParam[index[0] + 8].GFQT[PEQ_N].QValue;
            }
            if (CommunicationFactory.communication.IsOnline)
            {
                byte sourceId = (byte)(index[0] + 8);
                var id = (byte)(21 + PEQ_N * 5);
                ushort[] BinaryDatas = [(ushort)EQParam.GFQT[PEQ_N].PEQ_T];
                CommunicationFactory.communication.SendCommand(sourceId, id, BinaryDatas, ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// PEQ_N 200 falls outside the band range, so SelectedToItem leaves the selection alone and
        /// SetPEQColor receives 200. The value is copied to the linked slots and sent as the
        /// nearest FreqTable index to address 19.
        /// </summary>
        private void H_VALChanged()
        {
            if (!IsChanged) return;
            PEQ_N = 200;
            Aggregator.GetEvent<UpdateChatViewEvent>().Publish(EQParam.Name);
            var index = GetListIndex();
            foreach (var item in index)
            {
                GlobalParameter.Instance.AllEQParam[item + 8].H_VAL = EQParam.H_VAL;
            }
            if (CommunicationFactory.communication.IsOnline)
            {
                byte sourceId = (byte)(index[0] + 8);
                byte id = 19;
                ushort[] BinaryDatas = [(ushort)GlobalParameter.Instance.FindClosestIndex(EQParam.H_VAL, ValuesTab.FreqTable)];
                CommunicationFactory.communication.SendCommand(sourceId, id, BinaryDatas, ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// Copies the type to the linked slots and sends it to address 18. Unlike the other filter
        /// handlers, this one leaves PEQ_N unchanged.
        /// </summary>
        private void HTypeChanged()
        {
            if (!IsChanged) return;
            Aggregator.GetEvent<UpdateChatViewEvent>().Publish(EQParam.Name);
            var index = GetListIndex();
            foreach (var item in index)
            {
                GlobalParameter.Instance.AllEQParam[item + 8].HType = EQParam.HType;
            }
            if (CommunicationFactory.communication.IsOnline)
            {
                byte sourceId = (byte)(index[0] + 8);
                byte id = 18;
                ushort[] BinaryDatas = [(ushort)EQParam.HType];
                CommunicationFactory.communication.SendCommand(sourceId, id, BinaryDatas, ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// Follows the same steps as H_VALChanged, but with PEQ_N 100, the L_VAL field and address
        /// 17.
        /// </summary>
        private void L_VALChanged()
        {
            if (!IsChanged) return;
            PEQ_N = 100;
            Aggregator.GetEvent<UpdateChatViewEvent>().Publish(EQParam.Name);
            var index = GetListIndex();
            foreach (var item in index)
            {
                GlobalParameter.Instance.AllEQParam[item + 8].L_VAL = EQParam.L_VAL;
            }
            if (CommunicationFactory.communication.IsOnline)
            {
                byte sourceId = (byte)(index[0] + 8);
                byte id = 17;
                ushort[] BinaryDatas = [(ushort)GlobalParameter.Instance.FindClosestIndex(EQParam.L_VAL, ValuesTab.FreqTable)];
                CommunicationFactory.communication.SendCommand(sourceId, id, BinaryDatas, ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// Copies the type to the linked slots, sets PEQ_N to 100 and sends the type to address 16.
        /// </summary>
        private void LTypeChanged()
        {
            if (!IsChanged) return;
            PEQ_N = 100;
            Aggregator.GetEvent<UpdateChatViewEvent>().Publish(EQParam.Name);
            var index = GetListIndex();
            foreach (var item in index)
            {
                GlobalParameter.Instance.AllEQParam[item + 8].LType = EQParam.LType;
            }
            if (CommunicationFactory.communication.IsOnline)
            {
                byte sourceId = (byte)(index[0] + 8);
                byte id = 16;
                ushort[] BinaryDatas = [(ushort)EQParam.LType];
                CommunicationFactory.communication.SendCommand(sourceId, id, BinaryDatas, ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// The bool ByBass is copied to the linked slots and sent as 1 or 0 to address 20.
        /// </summary>
        private void ByPassChanged()
        {
            if (!IsChanged) return;
            Aggregator.GetEvent<UpdateChatViewEvent>().Publish(EQParam.Name);
            var index = GetListIndex();
            foreach (var item in index)
            {
                GlobalParameter.Instance.AllEQParam[item + 8].ByBass = EQParam.ByBass;
            }
            if (CommunicationFactory.communication.IsOnline)
            {
                byte sourceId = (byte)(index[0] + 8);
                byte id = 20;
                ushort[] BinaryDatas = EQParam.ByBass ? [1] : [0];
                CommunicationFactory.communication.SendCommand(sourceId, id, BinaryDatas, ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// Returns every band, both in the view and in each linked slot, to QValue 1, SValue 1,
        /// gain 0, type 1 and its default frequency. One value of 1 is then sent to
        /// AudioChannels.EqualizerReset with an ID chosen by group and sync. IsChanged stays false
        /// the whole time, so no handler fired by these value changes stores or sends anything.
        /// </summary>
        private void ResetChanged()
        {
            IsChanged = false;
            var index = GetListIndex();
            foreach (var item in index)
            {
                GlobalParameter.Instance.AllEQParam[item + 8].ByBass = EQParam.ByBass;
            }
            for (int i = 0; i < EQParam.AmountOfDot; i++)
            {
                EQParam.GFQT[i].QValue = 1.0f;
                EQParam.GFQT[i].SValue = 1.0f;
                EQParam.GFQT[i].Gain = 0;
                EQParam.GFQT[i].PEQ_T = 1;
                EQParam.GFQT[i].Freq = frequencies[i];
                foreach (var item in index)
                {

                    GlobalParameter.Instance.AllEQParam[item + 8].GFQT[i].QValue = 1.0f;
                    GlobalParameter.Instance.AllEQParam[item + 8].GFQT[i].SValue = 1.0f;
                    GlobalParameter.Instance.AllEQParam[item + 8].GFQT[i].Gain = 0;
                    GlobalParameter.Instance.AllEQParam[item + 8].GFQT[i].PEQ_T = 1;
                    GlobalParameter.Instance.AllEQParam[item + 8].GFQT[i].Freq = frequencies[i];
                }
            }
            if (CommunicationFactory.communication.IsOnline)
            {
                // Group 1 uses ID 9 when OutPutStereoSync is 1 and 8 otherwise. Group 2 uses 13.
                // Group 3 uses 12 for Center, and 11 or 10 for the surround entries by the same
                // sync rule. Any other group sends 0.
                byte WriteAllID = 0;
                switch (CurrentChannal)
                {
                    case 1:
                        WriteAllID = OutPutParameters.OutPutStereoSync == 1 ? (byte)9 : (byte)8;
                        break;
                    case 2:
                        WriteAllID = 13;
                        break;
                    case 3:
                        if (currentModel.NameSpace.Contains("Center"))
                        {
                            WriteAllID = 12;
                        }
                        else
                        {
                            WriteAllID = OutPutParameters.OutPutStereoSync == 1 ? (byte)11 : (byte)10;
                        }
                        break;
                }
                ushort[] BinaryDatas = [1];
                CommunicationFactory.communication.SendCommand(AudioChannels.EqualizerReset, WriteAllID, BinaryDatas, ReadWriteEnums.WriteCtl);
            }
            IsChanged = true;
        }

        /// <summary>
        /// obj names the changed field: LDelay, RDelay or Delay. The value is sent in tenths,
        /// rounded, so 12.34 is sent as 123 and stored as 12.3. The id chosen from group and mode
        /// serves both as the device source id and, minus 8, as the slot that is stored. Every
        /// delay goes to address 0x0A.
        /// </summary>
        private void DelayChanged(object obj)
        {
            if (!IsChanged) return;
            IsChanged = false;
            string objName = obj.ToString();
            byte id = 0;
            ushort sData = 0;

            switch (objName)
            {
                // Group 1 uses id 8 or 9 (slot 0 or 1) depending on mode, and group 3 uses id 12
                // or 13 (slot 4 or 5).
                case "LDelay":
                    if (CurrentChannal == 1 && OutPutParameters.OutPutMode == 0)
                    {
                        id = 8;
                    }
                    else if (CurrentChannal == 1 && OutPutParameters.OutPutMode == 1)
                    {
                        id = 9;
                    }
                    else if (CurrentChannal == 3 && OutPutParameters.OutPutMode == 0)
                    {
                        id = 12;
                    }
                    else if (CurrentChannal == 3 && OutPutParameters.OutPutMode == 1)
                    {
                        id = 13;
                    }
                    sData = (ushort)Math.Round(LDelay * 10);
                    GlobalParameter.Instance.OutPutParameters[(byte)(id - 8)].Delay = Math.Round(sData / 10d, 1);
                    break;
                // Each id is two above the matching left one: 10 or 11 (slot 2 or 3) in group 1,
                // and 14 or 15 (slot 6 or 7) in group 3.
                case "RDelay":
                    if (CurrentChannal == 1 && OutPutParameters.OutPutMode == 0)
                    {
                        id = 10;
                    }
                    else if (CurrentChannal == 1 && OutPutParameters.OutPutMode == 1)
                    {
                        id = 11;
                    }
                    else if (CurrentChannal == 3 && OutPutParameters.OutPutMode == 0)
                    {
                        id = 14;
                    }
                    else if (CurrentChannal == 3 && OutPutParameters.OutPutMode == 1)
                    {
                        id = 15;
                    }
                    sData = (ushort)Math.Round(RDelay * 10);
                    GlobalParameter.Instance.OutPutParameters[(byte)(id - 8)].Delay = Math.Round(sData / 10d, 1);
                    break;
                // Group 3, whose only single-delay entry is Center, uses id 16 or 17 (slot 8 or
                // 9). Group 2 uses id 18 or 19 (slot 10 or 11). Both match the entries' Num
                // values.
                case "Delay":
                    if (CurrentChannal == 3 && OutPutParameters.OutPutMode == 0)
                    {
                        id = 16;
                    }
                    else if (CurrentChannal == 3 && OutPutParameters.OutPutMode == 1)
                    {
                        id = 17;
                    }
                    if (CurrentChannal == 2 && OutPutParameters.OutPutMode == 0)
                    {
                        id = 18;
                    }
                    else if (CurrentChannal == 2 && OutPutParameters.OutPutMode == 1)
                    {
                        id = 19;
                    }
                    sData = (ushort)Math.Round(Delay * 10);
                    GlobalParameter.Instance.OutPutParameters[(byte)(id - 8)].Delay = Math.Round(sData / 10d, 1);
                    break;
                default:
                    break;
            }
            if (CommunicationFactory.communication.IsOnline)
            {
                byte sourceId = id;
                byte AddressID = 0x0A;
                ushort[] BinaryDatas = [sData];
                CommunicationFactory.communication.SendCommand(sourceId, AddressID, BinaryDatas, ReadWriteEnums.WriteCtl);
            }
            IsChanged = true;
        }

        /// <summary>
        /// Turning the toggle on brings back the value kept in TempMuteValue, and turning it off
        /// writes 0. The result is stored, then sent to address 0x0B on the first slot's source id.
        /// Example: if slot 0 keeps 1 in TempMuteValue and the toggle is on, 1 is sent to source 8.
        /// </summary>
        private void MuteChanged(object obj)
        {
            if (!IsChanged) return;
            IsChanged = false;
            var ListIndexValue = (byte)(GetListIndex()[0] + 8);

            if (Mute)
            {
                GlobalParameter.Instance.OutPutParameters[ListIndexValue - 8].Mute = GlobalParameter.Instance.TempMuteValue[ListIndexValue - 8];

                OutPutParameters.Mute = GlobalParameter.Instance.TempMuteValue[ListIndexValue - 8];

            }
            else
            {
                GlobalParameter.Instance.OutPutParameters[ListIndexValue - 8].Mute = 0;
                OutPutParameters.Mute = 0;
            }

            var sData = GlobalParameter.Instance.OutPutParameters[ListIndexValue - 8].Mute;
            if (CommunicationFactory.communication.IsOnline)
            {

                byte AddressID = 0x0B;
                ushort[] BinaryDatas = [sData];
                CommunicationFactory.communication.SendCommand(ListIndexValue, AddressID, BinaryDatas, ReadWriteEnums.WriteCtl);
            }
            IsChanged = true;
        }

        /// <summary>
        /// Runs when the view is shown for a module. The group number follows the first six
        /// characters of ModedulName, so OUTPUT3 gives group 3; a suffix that is not numeric
        /// throws. The method restores the spectrum and mode settings, shows only the group's
        /// entries (entries 0 and 1, entry 2, or entries 3 to 5), selects the remembered entry,
        /// sets the filter limits, and then loads the view with UpdateData.
        /// </summary>
        private void UpdateControlRegion(MenuModel model)
        {
            MenuModel = model;
            CurrentChannal = int.Parse(model.ModedulName[6..]);

            SpectrumOnOff = Properties.Settings.Default.SpectrumOnOff;
            if (SpectrumOnOff)
            {
                soundCaptureSerive.ModuleName = EQParam.Name;
            }
            IsCapture = Properties.Settings.Default.CaptureSpectrum;
            OutPutParameters.OutPutMode = GlobalParameter.Instance.MusicParameters.SingingOrDancingMode;
            IsEnabled = GlobalParameter.Instance.MusicParameters.AutoOrManual != 0;
            AutoOrManual = GlobalParameter.Instance.MusicParameters.AutoOrManual;
            if (CurrentChannal == 1)
            {
                OutPutParameters.OutPutStereoSync = GlobalParameter.Instance.MusicParameters.MainOutputStereoSync;
                for (int i = 0; i < 6; i++)
                {
                    MenuModels[i].Visibility = i >= 2 ? Visibility.Collapsed : Visibility.Visible;
                    MenuModels[i].IsSelected = false;
                }
                // MainOutPutSelect is LeftMusic until MainModeChanged stores another choice for
                // group 1.
                CurrentModel = MenuModels.Where(t => t.NameSpace.Contains(MainOutPutSelect)).FirstOrDefault();
                CurrentModel.IsSelected = true;
                SYNC = global::System.Windows.Application.Current.TryFindResource("LRSYNC") as string;
                VolumeName = global::System.Windows.Application.Current.TryFindResource("OutPutVol") as string;
                EQParam.ViaMax_H = 20200;
                EQParam.ViaMax_L = 20200;

                IsShowSub = false;
            }
            else if (CurrentChannal == 2)
            {
                OutPutParameters.OutPutStereoSync = GlobalParameter.Instance.MusicParameters.MainOutputStereoSync;
                for (int i = 0; i < 6; i++)
                {
                    MenuModels[i].Visibility = Visibility.Collapsed;
                    MenuModels[i].IsSelected = false;
                }
                MenuModels[2].Visibility = Visibility.Visible;
                MenuModels[2].IsSelected = true;
                CurrentModel = MenuModels[2];
                // Sub caps both filter maxima at FreqTable[142] / 10 instead of 20200.
                EQParam.ViaMax_H = (float)(ValuesTab.FreqTable[142] / 10d);
                EQParam.ViaMax_L = (float)(ValuesTab.FreqTable[142] / 10d);
                IsShowSub = true;
            }
            else if (CurrentChannal == 3)
            {
                OutPutParameters.OutPutStereoSync = GlobalParameter.Instance.MusicParameters.SurroundSoundStereoSync;
                for (int i = 0; i < 6; i++)
                {
                    MenuModels[i].Visibility = i >= 3 ? Visibility.Visible : Visibility.Collapsed;
                    MenuModels[i].IsSelected = false;
                }
                CurrentModel = MenuModels.Where(t => t.NameSpace.Contains(CenterOrSurround)).FirstOrDefault();
                CurrentModel.IsSelected = true;
                SYNC = global::System.Windows.Application.Current.TryFindResource("SurroundSync") as string;
                VolumeName = global::System.Windows.Application.Current.TryFindResource("SurroundVol") as string;
                EQParam.ViaMax_H = 20200;
                EQParam.ViaMax_L = 20200;
                IsShowSub = false;
            }
            UpdateData();
            // The clamp runs after UpdateData because UpdateData overwrites H_VAL and L_VAL from
            // the stored slot. Only the view copy EQParam is clamped; the stored slot keeps its
            // value until a handler writes it.
            if (CurrentChannal == 2)
            {
                if (EQParam.H_VAL >= EQParam.ViaMax_H)
                {
                    EQParam.H_VAL = EQParam.ViaMax_H;
                }
                if (EQParam.L_VAL >= EQParam.ViaMax_L)
                {
                    EQParam.L_VAL = EQParam.ViaMax_L;
                }
            }
        }

        /// <summary>
        /// UpdateData runs first so the new link state takes effect at once. With sync 0,
        /// GetListIndex returns a pair, and UpdateData copies the first slot's equalizer and output
        /// values onto the second. The device receives the inverted flag (1 for a local 0, and 0
        /// otherwise) at the group's sync address, and the flag is saved in the group's global
        /// setting.
        /// </summary>
        private void OutPutStereoSyncChanged()
        {
            UpdateData();
            if (CommunicationFactory.communication.IsOnline)
            {
                ushort[] BinaryDatas = [(ushort)(OutPutParameters.OutPutStereoSync == 0 ? 1 : 0)];
                if (CurrentChannal == 1)
                {
                    CommunicationFactory.communication.SendCommand((byte)0, MusicLeftParameterId.MainOutputLRSync, BinaryDatas, ReadWriteEnums.WriteCtl);
                }
                else if (CurrentChannal == 3)
                {
                    CommunicationFactory.communication.SendCommand((byte)0, MusicLeftParameterId.SurroundLRSync, BinaryDatas, ReadWriteEnums.WriteCtl);
                }
            }
            if (CurrentChannal == 1)
            {
                GlobalParameter.Instance.MusicParameters.MainOutputStereoSync = OutPutParameters.OutPutStereoSync;
            }
            else if (CurrentChannal == 3)
            {
                GlobalParameter.Instance.MusicParameters.SurroundSoundStereoSync = OutPutParameters.OutPutStereoSync;
            }
        }

        /// <summary>
        /// Loads the view in three steps. First, when two slots are linked, the first slot's
        /// settings overwrite the second. Next, the first slot is copied into EQParam and
        /// OutPutParameters. Last, delays, limiter values and menu enabling are set according to
        /// the group. IsChanged is false for the whole load, so bound handlers that fire during it
        /// return early.
        /// </summary>
        private void UpdateData()
        {
            var index = GetListIndex();
            var list1Index = index[0] + 8;

            IsChanged = false;
            // Linking works in one direction only: the second slot always takes the first slot's
            // values. For example, indexes [0, 2] make AllEQParam[10] a copy of AllEQParam[8], and
            // OutPutParameters[2] a copy of OutPutParameters[0].
            if (index.Count >= 2)
            {
                var list2Index = index[1] + 8;
                for (int i = 0; i < EQParam.AmountOfDot; i++)
                {
                    GlobalParameter.Instance.AllEQParam[list2Index].GFQT[i].QValue = GlobalParameter.Instance.AllEQParam[list1Index].GFQT[i].QValue;
                    GlobalParameter.Instance.AllEQParam[list2Index].GFQT[i].SValue = GlobalParameter.Instance.AllEQParam[list1Index].GFQT[i].SValue;
                    GlobalParameter.Instance.AllEQParam[list2Index].GFQT[i].Gain = GlobalParameter.Instance.AllEQParam[list1Index].GFQT[i].Gain;
                    GlobalParameter.Instance.AllEQParam[list2Index].GFQT[i].PEQ_T = GlobalParameter.Instance.AllEQParam[list1Index].GFQT[i].PEQ_T;
                    GlobalParameter.Instance.AllEQParam[list2Index].GFQT[i].Freq = GlobalParameter.Instance.AllEQParam[list1Index].GFQT[i].Freq;
                }
                GlobalParameter.Instance.AllEQParam[list2Index].H_VAL = GlobalParameter.Instance.AllEQParam[list1Index].H_VAL;
                GlobalParameter.Instance.AllEQParam[list2Index].HType = GlobalParameter.Instance.AllEQParam[list1Index].HType;
                GlobalParameter.Instance.AllEQParam[list2Index].L_VAL = GlobalParameter.Instance.AllEQParam[list1Index].L_VAL;
                GlobalParameter.Instance.AllEQParam[list2Index].LType = GlobalParameter.Instance.AllEQParam[list1Index].LType;
                GlobalParameter.Instance.AllEQParam[list2Index].ByBass = GlobalParameter.Instance.AllEQParam[list1Index].ByBass;
                GlobalParameter.Instance.CopyPropertiesIgnoringAttribute(GlobalParameter.Instance.OutPutParameters[list1Index - 8], GlobalParameter.Instance.OutPutParameters[list2Index - 8]);
            }

            // Stops at the stored equalizer's band count when it has fewer bands than the view.
            for (int i = 0; i < EQParam.AmountOfDot; i++)
            {
                if (i >= GlobalParameter.Instance.AllEQParam[list1Index].AmountOfDot)
                {
                    break;
                }
                EQParam.GFQT[i].PEQ_T = GlobalParameter.Instance.AllEQParam[list1Index].GFQT[i].PEQ_T;
                // Types 2 and 3 show SValue in the single QValue field, and other types show
                // QValue, which matches how QValueChanged stores them.
                if (EQParam.GFQT[i].PEQ_T == 3 || EQParam.GFQT[i].PEQ_T == 2)
                {
                    EQParam.GFQT[i].QValue = GlobalParameter.Instance.AllEQParam[list1Index].GFQT[i].SValue;
                }
                else
                {
                    EQParam.GFQT[i].QValue = GlobalParameter.Instance.AllEQParam[list1Index].GFQT[i].QValue;
                }
                EQParam.GFQT[i].Gain = GlobalParameter.Instance.AllEQParam[list1Index].GFQT[i].Gain;
                EQParam.GFQT[i].Freq = GlobalParameter.Instance.AllEQParam[list1Index].GFQT[i].Freq;
                EQParam.GFQT[i].EQVisibility = GlobalParameter.Instance.AllEQParam[list1Index].GFQT[i].EQVisibility;
            }
            EQParam.H_VAL = GlobalParameter.Instance.AllEQParam[list1Index].H_VAL;
            EQParam.HType = GlobalParameter.Instance.AllEQParam[list1Index].HType;
            EQParam.L_VAL = GlobalParameter.Instance.AllEQParam[list1Index].L_VAL;
            EQParam.LType = GlobalParameter.Instance.AllEQParam[list1Index].LType;
            EQParam.ByBass = GlobalParameter.Instance.AllEQParam[list1Index].ByBass;
            GlobalParameter.Instance.CopyPropertiesIgnoringAttribute(GlobalParameter.Instance.OutPutParameters[list1Index - 8], OutPutParameters);
            // The stored mute value is also kept in TempMuteValue so that the toggle can bring it
            // back.
            GlobalParameter.Instance.TempMuteValue[list1Index - 8] = GlobalParameter.Instance.OutPutParameters[list1Index - 8].Mute;
            OutPutParameters.Mute = GlobalParameter.Instance.OutPutParameters[list1Index - 8].Mute;
            Mute = GlobalParameter.Instance.OutPutParameters[list1Index - 8].Mute != 0;
            // The stereo outputs: group 1, or the surround entries of group 3.
            if (CurrentChannal == 1 || (CurrentChannal == 3 && CurrentModel.NameSpace.Contains("Surround")))
            {
                IsVisibility = true;
                // list1Index is reused here as a plain OutPutParameters index: the left slot 0, 1,
                // 4 or 5, by group and mode. The limiter values and LDelay come from it, and
                // RDelay from the slot two above, so both sides of a pair show the left slot's
                // limiter.
                if (CurrentChannal == 1 && OutPutParameters.OutPutMode == 0)
                {
                    list1Index = 0;
                }
                else if (CurrentChannal == 1 && OutPutParameters.OutPutMode == 1)
                {
                    list1Index = 1;
                }
                else if (CurrentChannal == 3 && OutPutParameters.OutPutMode == 0)
                {
                    list1Index = 4;
                }
                else if (CurrentChannal == 3 && OutPutParameters.OutPutMode == 1)
                {
                    list1Index = 5;
                }
                OutPutParameters.LimiterStartTime = GlobalParameter.Instance.OutPutParameters[list1Index].LimiterStartTime;
                OutPutParameters.LimiterRealseTime = GlobalParameter.Instance.OutPutParameters[list1Index].LimiterRealseTime;
                OutPutParameters.LimiterCompressionRatio = GlobalParameter.Instance.OutPutParameters[list1Index].LimiterCompressionRatio;
                OutPutParameters.LimiterStartupLevel = GlobalParameter.Instance.OutPutParameters[list1Index].LimiterStartupLevel;
                LDelay = GlobalParameter.Instance.OutPutParameters[list1Index].Delay;
                RDelay = GlobalParameter.Instance.OutPutParameters[list1Index + 2].Delay;
                IsHideSync = GlobalParameter.Instance.LRIndependent;
                for (int i = 0; i < 6; i++)
                {
                    MenuModels[i].IsEnabled = true;
                }
                // With sync 0, the right entry of the pair is disabled. Only the left entry can
                // then be edited, and its writes reach the right slot through the linked index.
                if (OutPutParameters.OutPutStereoSync == 0 && CurrentChannal == 1)
                {
                    MenuModels[1].IsEnabled = false;
                }
                else if (OutPutParameters.OutPutStereoSync == 0 && CurrentChannal == 3)
                {
                    MenuModels[5].IsEnabled = false;
                }
            }
            else
            {
                // Center and Sub take one delay and one limiter from their own slot.
                IsVisibility = false;
                IsHideSync = false;
                Delay = GlobalParameter.Instance.OutPutParameters[list1Index - 8].Delay;
                OutPutParameters.LimiterStartTime = GlobalParameter.Instance.OutPutParameters[list1Index - 8].LimiterStartTime;
                OutPutParameters.LimiterRealseTime = GlobalParameter.Instance.OutPutParameters[list1Index - 8].LimiterRealseTime;
                OutPutParameters.LimiterCompressionRatio = GlobalParameter.Instance.OutPutParameters[list1Index - 8].LimiterCompressionRatio;
                OutPutParameters.LimiterStartupLevel = GlobalParameter.Instance.OutPutParameters[list1Index - 8].LimiterStartupLevel;
            }
            // Band visibility follows EQType, not the value loaded above.
            if (EQType == 1)
            {
                for (int i = 0; i < EQParam.AmountOfDot; i++)
                {
                    EQParam.GFQT[i].EQVisibility = i >= 7 ? Visibility.Visible : Visibility.Collapsed;
                }
            }
            else if (EQType == 0)
            {
                for (int i = 0; i < EQParam.AmountOfDot; i++)
                {
                    EQParam.GFQT[i].EQVisibility = i >= 7 ? Visibility.Collapsed : Visibility.Visible;
                }
            }

            IsChanged = true;
        }


        /// <summary>
        /// Returns the slots to edit. The first is the current entry's Num, plus 1 in mode 1. A
        /// second slot is added when sync is 0 in groups 1 and 3. Examples: group 1 gives [0, 2] in
        /// mode 0 and [1, 3] in mode 1; group 3 LeftSurround in mode 0 gives [4, 6]; Center and Sub
        /// give one slot. Callers read element 0 without checking, and the list always has it.
        /// </summary>
        private List<int> GetListIndex()
        {
            List<int> indexes = [];
            int list1Index = 0;
            int list2Index = -1;
            switch (CurrentChannal)
            {
                case 1:
                    list1Index = OutPutParameters.OutPutMode == 0 ? CurrentModel.Num : CurrentModel.Num + 1;
                    if (OutPutParameters.OutPutStereoSync == 0)
                    {
                        // In group 1 the partner slot is 2 or 3 by mode, whichever entry is
                        // current.
                        list2Index = OutPutParameters.OutPutMode == 0 ? 2 : 3;
                    }
                    break;
                case 2:
                    list1Index = OutPutParameters.OutPutMode == 0 ? CurrentModel.Num : CurrentModel.Num + 1;
                    break;
                case 3:
                    list1Index = OutPutParameters.OutPutMode == 0 ? CurrentModel.Num : CurrentModel.Num + 1;

                    // LeftSurround pairs slot 4 with 6 in mode 0 and slot 5 with 7 in mode 1.
                    // RightSurround pairs slot 6 with 4 in mode 0 and slot 7 with 5 in mode 1.
                    if (OutPutParameters.OutPutStereoSync == 0 && CurrentModel.NameSpace.Contains("LeftSurround"))
                    {
                        list2Index = OutPutParameters.OutPutMode == 0 ? CurrentModel.Num + 2 : CurrentModel.Num + 3;
                    }
                    else if (OutPutParameters.OutPutStereoSync == 0 && CurrentModel.NameSpace.Contains("RightSurround"))
                    {
                        list2Index = OutPutParameters.OutPutMode == 0 ? CurrentModel.Num - 2 : CurrentModel.Num - 1;
                    }

                    break;
            }
            indexes.Add(list1Index);
            if (list2Index != -1)
            {
                indexes.Add(list2Index);
            }
            return indexes;
        }


        /// <summary>
        /// obj names the source whose phase changed: Music, Mic, EchoA, EchoB or Reverb, at odd
        /// addresses 1 to 9. The value is stored in every linked slot, but only one command is
        /// sent, to the first slot's source id.
        /// </summary>
        private void PhaseChanged(object obj)
        {
            if (!IsChanged) return;
            string objName = obj.ToString();
            byte id = 0;
            ushort sData = 0;
            var indexes = GetListIndex();
            switch (objName)
            {
                case "Music":
                    foreach (var item in indexes)
                    {
                        GlobalParameter.Instance.OutPutParameters[item].MusicPhase = OutPutParameters.MusicPhase;
                    }
                    id = 0x01;
                    sData = (ushort)OutPutParameters.MusicPhase;
                    break;
                case "Mic":
                    foreach (var item in indexes)
                    {
                        GlobalParameter.Instance.OutPutParameters[item].DirectSoundPhase = OutPutParameters.DirectSoundPhase;
                    }
                    id = 0x03;
                    sData = (ushort)OutPutParameters.DirectSoundPhase;
                    break;
                case "EchoA":
                    foreach (var item in indexes)
                    {
                        GlobalParameter.Instance.OutPutParameters[item].EchoAPhase = OutPutParameters.EchoAPhase;
                    }
                    id = 0x05;
                    sData = (ushort)OutPutParameters.EchoAPhase;
                    break;
                case "EchoB":
                    foreach (var item in indexes)
                    {
                        GlobalParameter.Instance.OutPutParameters[item].EchoBPhase = OutPutParameters.EchoBPhase;
                    }
                    id = 0x07;
                    sData = (ushort)OutPutParameters.EchoBPhase;
                    break;
                case "Reverb":
                    foreach (var item in indexes)
                    {
                        GlobalParameter.Instance.OutPutParameters[item].ReverbPhase = OutPutParameters.ReverbPhase;
                    }
                    id = 0x09;
                    sData = (ushort)OutPutParameters.ReverbPhase;
                    break;
                default:
                    break;

            }
            if (CommunicationFactory.communication.IsOnline)
            {
                byte sourceId = (byte)(indexes[0] + 8);
                byte AddressID = id;
                ushort[] BinaryDatas = [sData];
                CommunicationFactory.communication.SendCommand(sourceId, AddressID, BinaryDatas, ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// Uses the same names as PhaseChanged, on even addresses: Music 0, Mic 2, EchoA 4, EchoB 6
        /// and Reverb 8. Each volume sits one address below its phase. IsChanged is cleared while
        /// the value is stored and sent.
        /// </summary>
        private void VolChanged(object obj)
        {
            if (!IsChanged) return;
            IsChanged = false;
            string objName = obj.ToString();
            byte id = 0;
            ushort sData = 0;
            var indexes = GetListIndex();
            switch (objName)
            {
                case "Music":
                    foreach (var item in indexes)
                    {
                        GlobalParameter.Instance.OutPutParameters[item].MusicVolume = OutPutParameters.MusicVolume;
                    }
                    id = 0x0;
                    sData = OutPutParameters.MusicVolume;
                    break;
                case "Mic":
                    foreach (var item in indexes)
                    {
                        GlobalParameter.Instance.OutPutParameters[item].DirectSoundVolume = OutPutParameters.DirectSoundVolume;
                    }
                    id = 0x02;
                    sData = OutPutParameters.DirectSoundVolume;
                    break;
                case "EchoA":
                    foreach (var item in indexes)
                    {
                        GlobalParameter.Instance.OutPutParameters[item].EchoAVolume = OutPutParameters.EchoAVolume;
                    }
                    id = 0x04;
                    sData = OutPutParameters.EchoAVolume;
                    break;
                case "EchoB":
                    foreach (var item in indexes)
                    {
                        GlobalParameter.Instance.OutPutParameters[item].EchoBVolume = OutPutParameters.EchoBVolume;
                    }
                    id = 0x06;
                    sData = OutPutParameters.EchoBVolume;
                    break;
                case "Reverb":
                    foreach (var item in indexes)
                    {
                        GlobalParameter.Instance.OutPutParameters[item].ReverbVolume = OutPutParameters.ReverbVolume;
                    }
                    id = 0x08;
                    sData = OutPutParameters.ReverbVolume;
                    break;
                default:
                    break;

            }
            if (CommunicationFactory.communication.IsOnline)
            {
                byte sourceId = (byte)(indexes[0] + 8);
                byte AddressID = id;
                ushort[] BinaryDatas = [sData];
                CommunicationFactory.communication.SendCommand(sourceId, AddressID, BinaryDatas, ReadWriteEnums.WriteCtl);
            }
            IsChanged = true;
        }
        /// <summary>
        /// Limiter settings are kept only in the left slot of a pair, so right entries subtract 2.
        /// For example, RightMusic in mode 0 has slot 2 but writes slot 0 and source 8. The level
        /// is sent with 14 added, so -14 is sent as 0 and -4 as 10, to address 0x0C.
        /// </summary>
        private void StartupLevelChanged()
        {
            if (!IsChanged) return;
            int index = GetListIndex()[0];
            if (CurrentModel.NameSpace.Contains("RightMusic") || CurrentModel.NameSpace.Contains("RightSurround"))
            {
                index -= 2;
            }
            GlobalParameter.Instance.OutPutParameters[index].LimiterStartupLevel = OutPutParameters.LimiterStartupLevel;
            if (CommunicationFactory.communication.IsOnline)
            {
                byte AddressID = 0x0C;
                ushort[] BinaryValue = { (ushort)(OutPutParameters.LimiterStartupLevel + 14) };
                CommunicationFactory.communication.SendCommand((byte)(index + 8), AddressID, BinaryValue, ReadWriteEnums.WriteCtl);
            }
        }
        /// <summary>
        /// Uses the same left-slot rule as StartupLevelChanged. The start time is sent unchanged to
        /// address 0x0D.
        /// </summary>
        private void StartTimeChanged()
        {
            if (!IsChanged) return;
            int index = GetListIndex()[0];
            if (CurrentModel.NameSpace.Contains("RightMusic") || CurrentModel.NameSpace.Contains("RightSurround"))
            {
                index -= 2;
            }
            GlobalParameter.Instance.OutPutParameters[index].LimiterStartTime = OutPutParameters.LimiterStartTime;

            if (CommunicationFactory.communication.IsOnline)
            {
                byte AddressID = 0x0D;
                ushort BinaryValue = OutPutParameters.LimiterStartTime;
                ushort[] BinaryDatas = { BinaryValue };
                CommunicationFactory.communication.SendCommand((byte)(index + 8), AddressID, BinaryDatas, ReadWriteEnums.WriteCtl);
            }
        }
        /// <summary>
        /// Uses the same left-slot rule. The release time is sent unchanged to address 0x0E.
        /// </summary>
        private void RealseTimeChanged()
        {
            if (!IsChanged) return;
            int index = GetListIndex()[0];
            if (CurrentModel.NameSpace.Contains("RightMusic") || CurrentModel.NameSpace.Contains("RightSurround"))
            {
                index -= 2;
            }
            GlobalParameter.Instance.OutPutParameters[index].LimiterRealseTime = OutPutParameters.LimiterRealseTime;
            if (CommunicationFactory.communication.IsOnline)
            {
                byte AddressID = 0x0E;
                ushort BinaryValue = OutPutParameters.LimiterRealseTime;
                ushort[] BinaryDatas = { BinaryValue };
                CommunicationFactory.communication.SendCommand((byte)(index + 8), AddressID, BinaryDatas, ReadWriteEnums.WriteCtl);
            }
        }
        /// <summary>
        /// Uses the same left-slot rule. The ratio is sent unchanged to address 0x0F.
        /// </summary>
        private void DynamicRatioChanged()
        {
            if (!IsChanged) return;
            int index = GetListIndex()[0];
            if (CurrentModel.NameSpace.Contains("RightMusic") || CurrentModel.NameSpace.Contains("RightSurround"))
            {
                index -= 2;
            }
            GlobalParameter.Instance.OutPutParameters[index].LimiterCompressionRatio = OutPutParameters.LimiterCompressionRatio;
            if (CommunicationFactory.communication.IsOnline)
            {
                byte AddressID = 0x0F;
                ushort BinaryValue = OutPutParameters.LimiterCompressionRatio;
                ushort[] BinaryDatas = { BinaryValue };
                CommunicationFactory.communication.SendCommand((byte)(index + 8), AddressID, BinaryDatas, ReadWriteEnums.WriteCtl);
            }
        }
    }
}
