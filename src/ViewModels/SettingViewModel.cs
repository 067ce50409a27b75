/*
 * Backs the settings page. Bindings edit local copies of the volume values, the boost limits and
 * the music and mic EQ points. Each change command clamps its value, stores it in the
 * GlobalParameter singleton and, when CommunicationFactory.communication is online, sends it as a
 * channel, a parameter id and a ushort array. UpdateControlRegion goes the other way: it copies
 * GlobalParameter back into the bound properties while IsChanged is false, so the commands those
 * writes trigger do nothing. Mode files (*.h1dat) in the Mode folder fill a grid that a
 * FileSystemWatcher keeps current. Selected files go to the device one per LoadFinishEvent until
 * the LoadPcLists queue is empty.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

using BlankApp.Common;
using BlankApp.Enums;
using BlankApp.Events;
using BlankApp.helps;
using BlankApp.Link;
using BlankApp.Models;
using BlankApp.Service;

using BespokeFusion;

using NLog;

using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;

namespace BlankApp.ViewModels
{
    /// <summary>
    /// IsChanged gates the whole class. It is true in normal use. Code that writes bound properties
    /// itself sets it false first and true afterwards, and most change handlers return at once
    /// while it is false. That way a value pushed from code is not cached, clamped again or sent
    /// back to the device while a refresh or an earlier handler is still running.
    /// </summary>
    public class SettingViewModel : BindableBase
    {

        /// <summary>
        /// Queue of grid rows still to be sent to the device in one PC load. UpLoadDataFromPC fills
        /// it from the selected rows, and each UpAlldataFromPC call takes one row from the front.
        /// That call returns -1 once the queue is empty.
        /// </summary>
        public List<FileModel> LoadPcLists { get; set; } = new List<FileModel>();
        #region 变量
        /// <summary>
        /// Enable state of the password entry; ChangePanelLockPassWord sets it to false after the
        /// new password has been sent.
        /// </summary>
        private bool isEnabledPassword;


        /// <summary>
        /// Cleared together with the new password each time ChangePanelLockPassWord gets past its
        /// length checks.
        /// </summary>
        private string panelLockOldPassWord;
        private string panelLockNewPassWord;

        /// <summary>
        /// Address and port as edited on the page. ChangedNetWordConfig copies them into
        /// NLogConfig, and UpdateControlRegion reloads them from there.
        /// </summary>
        private string controlerIP;
        private int controlerPort;

        /// <summary>
        /// Display texts for the two switches, ON/OFF or 开/关. They are chosen by NLogConfig.Lang at
        /// the moment the switch is refreshed or toggled.
        /// </summary>
        private string modeVolumeIndependentStr;
        private string lRIndependentStr;
        /// <summary>
        /// Language button label. The constructor replaces this initial value with EN when
        /// NLogConfig.Lang is 0 and with 中文 for any other value.
        /// </summary>
        private string languageStr = "English";
        /// <summary>
        /// Backing field of FileSaveName, the name SaveDataToPC saves under. A selected cell sets
        /// it to that cell's text; a grid selection sets it to the selected row names joined by
        /// commas.
        /// </summary>
        public string fileSaveName;
        /// <summary>
        /// Panel lock value as the page shows it. IsEnablePanelLock copies it to GlobalParameter
        /// and sends it as one ushort.
        /// </summary>
        private int panelLock;
        /// <summary>
        /// Mode index recorded by the last SendMode call that had a non-empty name. SaveMode puts
        /// ModeIndex back to this value after sending. It is 0 until the first such call.
        /// </summary>
        private int beforeIndex;
        /// <summary>
        /// Visibility of the mode column. It is Visible only while two or more grid rows are
        /// selected.
        /// </summary>
        Visibility isHideMode = Visibility.Hidden;
        /// <summary>
        /// Sixteen combobox entries. CreateDate creates them as Mode1..Mode16, and
        /// UpdateControlRegion and SendMode rewrite them as "n-name". Loops index 0..15 directly,
        /// so the list must always keep all sixteen entries.
        /// </summary>
        private ObservableCollection<string> modeItemSource;
        #endregion
        public string LanguageStr
        {
            get => languageStr; set
            {
                languageStr = value;
                RaisePropertyChanged(nameof(LanguageStr));
            }
        }
        public bool IsEnabledPassword
        {
            get { return isEnabledPassword; }
            set
            {
                isEnabledPassword = value;
                RaisePropertyChanged();
            }
        }

        public Prism.Events.IEventAggregator Aggregator { get; }
        public Visibility IsHideMode
        {
            get => isHideMode; set
            {
                isHideMode = value;
                RaisePropertyChanged(nameof(IsHideMode));
            }
        }


        public string PanelLockOldPassWord
        {
            get { return panelLockOldPassWord; }
            set
            {
                panelLockOldPassWord = value;
                RaisePropertyChanged();
            }
        }

        public string PanelLockNewPassWord
        {
            get { return panelLockNewPassWord; }
            set
            {
                panelLockNewPassWord = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Slider small-change size in dB, computed as (GainStep + 1) * 0.2: step 0 gives 0.2 and
        /// step 4 gives 1.0. UpdateControlRegion and StepChanged both set it this way.
        /// </summary>
        private double gainSmallChange = 0.2;

        /// <summary>
        /// Bound by the EQ and boost sliders; changing GainStep through StepChanged updates it
        /// straight away.
        /// </summary>
        public double GainSmallChange
        {
            get { return gainSmallChange; }
            set { gainSmallChange = value; RaisePropertyChanged(); }
        }

        public string ControlerIP
        {
            get { return controlerIP; }
            set
            {
                controlerIP = value;
                RaisePropertyChanged();
            }
        }

        public int ControlerPort
        {
            get { return controlerPort; }
            set
            {
                controlerPort = value;
                RaisePropertyChanged();
            }
        }






        /// <summary>
        /// Shows the ModeVolumeIndependent state as text; ModeVolumeIndependentChanged and
        /// UpdateControlRegion rewrite it.
        /// </summary>
        public string ModeVolumeIndependentStr
        {
            get
            {
                return modeVolumeIndependentStr;
            }
            set
            {
                modeVolumeIndependentStr = value;
                RaisePropertyChanged(nameof(ModeVolumeIndependentStr));
            }
        }


        /// <summary>
        /// Shows the LRIndependent state as text; LRIndependentChanged and UpdateControlRegion
        /// rewrite it.
        /// </summary>
        public string LRIndependentStr
        {
            get
            {
                return lRIndependentStr;
            }
            set
            {
                lRIndependentStr = value;
                RaisePropertyChanged(nameof(LRIndependentStr));
            }
        }
        private double gainSmallStep = 0.2;

        public double GainSmallStep
        {
            get => gainSmallStep; set
            {
                gainSmallStep = value;
                RaisePropertyChanged(nameof(GainSmallStep));
            }
        }
        /// <summary>
        /// Read by SaveDataToPC. After a multi-row selection it holds a value such as "a,b".
        /// </summary>
        public string FileSaveName
        {
            get { return fileSaveName; }
            set
            {
                fileSaveName = value;
                RaisePropertyChanged(nameof(FileSaveName));
            }
        }
        
        public int PanelLock
        {
            get => panelLock; set
            {
                panelLock = value;
                RaisePropertyChanged(nameof(PanelLock));
            }
        }

        /// <summary>
        /// Replacing the whole collection raises a change, but the handlers only rewrite its
        /// existing sixteen items.
        /// </summary>
        public ObservableCollection<string> ModeItemSource
        {
            get => modeItemSource; set
            {
                modeItemSource = value;
                RaisePropertyChanged(nameof(ModeItemSource));
            }
        }

        /// <summary>
        /// Name typed for the selected user mode. ModeComboxChanged keeps it in step with the
        /// combobox, and SaveMode sends it.
        /// </summary>
        private string modeName;
        /// <summary>
        /// 0 = Auto, 1 = Sing, 2 = Disco. UpdateControlRegion derives it from AutoOrManual and
        /// SingingOrDancingMode.
        /// </summary>
        private int auto_Sing_DisCo;

        public string ModeName
        {
            get => modeName; set
            {
                modeName = value;
                RaisePropertyChanged(nameof(ModeName));
            }
        }

        public int Auto_Sing_DisCo
        {
            get => auto_Sing_DisCo; set
            {
                auto_Sing_DisCo = value;
                RaisePropertyChanged(nameof(Auto_Sing_DisCo));
            }
        }

        //是否检测到改变值
        public bool IsChanged { get; set; }
        /// <summary>
        /// Page copy of the music EQ points. Values come from AllEQParam[21], and edits are written
        /// back there. Gain limits exist only for points 0, 1 and 2 (low, mid, high).
        /// </summary>
        EQModel musicEQParam;

        public EQModel MusicEQParam
        {
            get => musicEQParam; set
            {
                musicEQParam = value;
                RaisePropertyChanged(nameof(MusicEQParam));
            }
        }

        /// <summary>
        /// Page copy of the mic EQ points, mirrored from AllEQParam[22]. Limits use the same point
        /// 0..2 layout as the music copy.
        /// </summary>
        EQModel micEQParam;
        public EQModel MicEQParam
        {
            get => micEQParam; set
            {
                micEQParam = value;
                RaisePropertyChanged(nameof(MicEQParam));
            }
        }

        /// <summary>
        /// Standalone EQ model named AUX, built in the constructor with an empty point list and no
        /// high/low curve drawn.
        /// </summary>
        EQModel _EQParam;
        public EQModel EQParam
        {
            get => _EQParam; set
            {
                _EQParam = value;
                RaisePropertyChanged(nameof(EQParam));
            }
        }
        /// <summary>
        /// Audio capture service behind the spectrum display; the two spectrum commands start,
        /// pause, restart and stop it.
        /// </summary>
        ISoundCaptureSerive soundCaptureSerive;
        /// <summary>
        /// Page copy of the volume values. Commands clamp values here, then copy the accepted value
        /// into GlobalParameter.Instance.SysVolumeParameters.
        /// </summary>
        SysVolumeModel sysVolumeParameters;

        public SysVolumeModel SysVolumeParameters
        {
            get => sysVolumeParameters; set
            {
                sysVolumeParameters = value;
                RaisePropertyChanged(nameof(SysVolumeParameters));
            }
        }
        /// <summary>
        /// Page copy of the low/mid/high gain and attenuation limits and of GainStep. After a limit
        /// command runs, each limit sits on the 0.2 dB grid.
        /// </summary>
        BassMidHighBoostModel bassMidHighBoostParameters;

        public BassMidHighBoostModel BassMidHighBoostParameters
        {
            get => bassMidHighBoostParameters; set
            {
                bassMidHighBoostParameters = value;
                RaisePropertyChanged(nameof(BassMidHighBoostParameters));
            }
        }

        /// <summary>
        /// Whether left and right are edited independently. Switching it off makes
        /// LRIndependentChanged copy each EQ set onto its paired set.
        /// </summary>
        bool lRIndependent;

        public bool LRIndependent
        {
            get => lRIndependent; set
            {
                lRIndependent = value;
                RaisePropertyChanged(nameof(LRIndependent));
            }
        }



        /// <summary>
        /// Receives the chosen language text; "English" maps to 1 and any other text maps to 0.
        /// </summary>
        public DelegateCommand<object> ChangedLanguageCommand { get; set; }
        #region 语言切换
        /// <summary>
        /// Steps run in this order: NLogConfig.Lang is set and saved, App.UpdateLanguage reloads
        /// the texts, then the same value is written into the user settings.
        /// </summary>
        private void ChangedLanguage(object obj)
        {
            NLogConfig.Lang = (string)obj == "English" ? 1 : 0;// 0中文 1英文
            NLogConfig.SaveSystemParameter();
            App.UpdateLanguage();
            Properties.Settings.Default.Lang = NLogConfig.Lang;
        }
        #endregion




        #region 加载文件切换 ;
        /// <summary>
        /// Receives the grid's selected-items collection; SelectionChanged casts it to FileModel
        /// rows.
        /// </summary>
        public DelegateCommand<object> SelectionChangedCommand { get; set; }
        #endregion

        #region 声音检测 设置Auto | DisCo | Sing;
        /// <summary>
        /// Receives "Auto", "Sing" or "Disco" as text.
        /// </summary>
        public DelegateCommand<object> Auto_Sing_DisCo_ChangedCommand { get; set; }
        #endregion

        public DelegateCommand LoadModeCommand { get; set; }
        public DelegateCommand ChangedNetWordConfigCommand { get; set; }

        public DelegateCommand SaveModeCommand { get; set; }

        public DelegateCommand UpLoadPCCommand { get; set; }

        public DelegateCommand InitialModeCommand { get; set; }

        public DelegateCommand SavePCCommand { get; set; }

        public DelegateCommand DeleteCommand { get; set; }
        public DelegateCommand CopyCommand { get; set; }
        public DelegateCommand PasteCommand { get; set; }


        public DelegateCommand ChangePanelLockPassWordCommand { get; set; }

        public DelegateCommand ModeComboxChangedCommand { get; set; }

        public DelegateCommand EnablePanelLockCommand { get; set; }

        public DelegateCommand<object> SelectedCellsChangedCommand { get; set; }

        public DelegateCommand LRIndependentChangedCommand { get; set; }


        public DelegateCommand ModeVolumeIndependentChangedCommand { get; set; }


        /// <summary>
        /// The startup, max and current volume commands each receive "Music", "Mic" or "Effect" as
        /// the parameter.
        /// </summary>
        public DelegateCommand<object> StartupVolumeChangedCommand { get; set; }
        public DelegateCommand<object> MaxVolumeChangedCommand { get; set; }

        #region 音乐声道增益MAX
        /// <summary>
        /// The four boost-limit commands receive "Low", "Mid" or "High" as the parameter.
        /// </summary>
        public DelegateCommand<object> MusicBoostMaxGainChangedCommand { get; set; }
        #endregion

        #region 音乐声道衰减MAX
        public DelegateCommand<object> MusicBoostMaxAttenuationChangedCommand { get; set; }
        #endregion
        public DelegateCommand<object> VolumeChangedCommand { get; set; }

        public DelegateCommand<object> MicBoostMaxGainChangedCommand { get; set; }

        public DelegateCommand<object> MicBoostMaxAttenuationChangedCommand { get; set; }



        #region 音乐滤波器增益-;
        /// <summary>
        /// Every EQ point command receives the 1-based point number as text; each handler subtracts
        /// 1 to get PEQ_N.
        /// </summary>
        public DelegateCommand<object> MusicGainValueChangedCommand { get; set; }
        #endregion
        #region 音乐滤波器类型-;
        public DelegateCommand<object> MusicPEQ_TChangedCommand { get; set; }
        #endregion
        #region 音乐滤波器频率-;
        public DelegateCommand<object> MusicFreqValueChangedCommand { get; set; }
        #endregion
        #region 音乐滤波器Q值-;
        public DelegateCommand<object> MusicQValueChangedCommand { get; set; }
        #endregion


        #region 话筒滤波器增益-;
        public DelegateCommand<object> MicGainValueChangedCommand { get; set; }
        #endregion
        #region 话筒滤波器类型-;
        public DelegateCommand<object> MicPEQ_TChangedCommand { get; set; }
        #endregion
        #region 话筒滤波器频率-;
        public DelegateCommand<object> MicFreqValueChangedCommand { get; set; }
        #endregion
        #region 话筒滤波器Q值-;
        public DelegateCommand<object> MicQValueChangedCommand { get; set; }
        #endregion
        /// <summary>
        /// Receives the selected step index as text.
        /// </summary>
        public DelegateCommand<object> StepChangedCommand { get; set; }


        /// <summary>
        /// Neither high-pass command takes a parameter; both read the bound property.
        /// </summary>
        public DelegateCommand MusictoMainOutputHigh_PassTypeChangedCommand { get; set; }

        public DelegateCommand MusictoMainOutputHigh_PassCutoffFrequencyChangedCommand { get; set; }

        /// <summary>
        /// Toggles for the spectrum display. They run after the bound flags have already changed.
        /// </summary>
        public DelegateCommand OpenOrCloseSpectrumCommand { get; set; }
        public DelegateCommand CaptureSpectrumCommand { get; set; }
        /// <summary>
        /// Initialized from the saved user setting, so the spectrum switch shows its last state at
        /// launch. OpenOrCloseSpectrum writes it back.
        /// </summary>
        bool spectrumOnOff = Properties.Settings.Default.SpectrumOnOff;
        public bool SpectrumOnOff
        {
            get => spectrumOnOff; set
            {
                spectrumOnOff = value;
                RaisePropertyChanged(nameof(SpectrumOnOff));
            }
        }
        /// <summary>
        /// Pause/restart toggle for capture. CaptureSpectrum pauses the service when this is true
        /// and restarts it when false.
        /// </summary>
        bool isCapture;
        public bool IsCapture
        {
            get => isCapture; set
            {
                isCapture = value;
                RaisePropertyChanged(nameof(IsCapture));
            }
        }


        /// <summary>
        /// Grid rows, one per .h1dat file in the Mode folder. FileNum is the 1-based row number.
        /// FileMode is the device mode slot, set from selection order.
        /// </summary>
        ObservableCollection<FileModel> dataGridItemSource;
        /// <summary>
        /// Selected combobox index: 0..15, or -1 when nothing is selected. InitialMode and LoadMode
        /// also send it as the mode number.
        /// </summary>
        int modeIndex;

        public ObservableCollection<FileModel> DataGridItemSource
        {
            get => dataGridItemSource; set
            {
                dataGridItemSource = value;
                RaisePropertyChanged(nameof(DataGridItemSource));
            }
        }

        public int ModeIndex
        {
            get { return modeIndex; }
            set { modeIndex = value; RaisePropertyChanged(nameof(ModeIndex)); }
        }

        /// <summary>
        /// High-pass type for the music-to-main-output path, sent to the device unchanged as one
        /// ushort.
        /// </summary>
        ushort musictoMainOutputHigh_PassType;

        public ushort MusictoMainOutputHigh_PassType
        {
            get { return musictoMainOutputHigh_PassType; }
            set { musictoMainOutputHigh_PassType = value; RaisePropertyChanged(nameof(MusictoMainOutputHigh_PassType)); }
        }

        /// <summary>
        /// Cutoff in Hz. The device receives the ValuesTab.FreqTable index that FindClosestIndex
        /// returns for this value, not the frequency itself.
        /// </summary>
        float musictoMainOutputHigh_PassCutoffFrequency;

        public float MusictoMainOutputHigh_PassCutoffFrequency
        {
            get { return musictoMainOutputHigh_PassCutoffFrequency; }
            set { musictoMainOutputHigh_PassCutoffFrequency = value; RaisePropertyChanged(nameof(MusictoMainOutputHigh_PassCutoffFrequency)); }
        }



        #region 构造函数
        /// <summary>
        /// Builds the local models, fills the file grid from the Mode folder, starts watching that
        /// folder, wires every command and subscribes to the loader events. IsChanged keeps its
        /// default false until the last line, so no change handler acts during construction.
        /// </summary>
        public SettingViewModel(IEventAggregator Aggregator, ISoundCaptureSerive soundCaptureSerive)
        {
            this.Aggregator = Aggregator;
            this.soundCaptureSerive = soundCaptureSerive;
            // EQParam gets an empty point list, zero points and no high/low curve, under the name
            // AUX.
            EQParam = new EQModel();
            EQParam.GFQT = new ItemsChangeObservableCollection<GFQModel>();
            EQParam.AmountOfDot = 0;
            EQParam.IsDrawHL = false;
            EQParam.Name = "AUX";
            DataGridItemSource = new ObservableCollection<FileModel>();
            // CreateDate fills the sixteen combobox entries that UpdateControlRegion indexes
            // later.
            CreateDate();
            // The grid gets a fresh, empty collection before the Mode folder is scanned.
            DataGridItemSource = new ObservableCollection<FileModel>();
            //加载目录下的模式文件
            string directoryPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Mode");
            // Existing files become rows numbered 1, 2, 3 in GetFiles order, all with FileMode 0.
            if (Directory.Exists(directoryPath))
            {
                foreach (string filePath in Directory.GetFiles(directoryPath, "*.h1dat"))
                {
                    // 获取文件名
                    string FileSaveName = Path.GetFileNameWithoutExtension(filePath);
                    int FileNum = DataGridItemSource.Count + 1;
                    DataGridItemSource.Add(new FileModel() { FileNum = FileNum, FileName = FileSaveName, FileMode = 0 });
                }
            }
            else
            {
                // A missing folder is created, so the watcher started below always has a folder to
                // watch.
                DirectoryInfo di = new DirectoryInfo(directoryPath);
                di.Create();
            }

            // The watcher starts after the scan. OnCreated also skips names already in the grid,
            // so a file found here never gets a second row.
            NotificationFiles(directoryPath);
            // Lang 0 shows EN; any other value shows 中文.
            LanguageStr = NLogConfig.Lang == 0 ? "EN" : "中文";
            CaptureSpectrumCommand = new DelegateCommand(CaptureSpectrum);
            OpenOrCloseSpectrumCommand = new DelegateCommand(OpenOrCloseSpectrum);
            ChangedLanguageCommand = new DelegateCommand<object>(ChangedLanguage);
            CopyCommand = new DelegateCommand(Copy);
            PasteCommand = new DelegateCommand(Paste);
            ModeComboxChangedCommand = new DelegateCommand(ModeComboxChanged);
            SelectedCellsChangedCommand = new DelegateCommand<object>(SelectedCellsChanged);
            // Both EQ copies come from the same CreateEQParam call with 3 and the shared frequency
            // list. UpdateControlRegion later overwrites their point values from AllEQParam.
            MusicEQParam = GlobalParameter.Instance.CreateEQParam(3, GlobalParameter.Instance.frequencies, 2, 2);
            MicEQParam = GlobalParameter.Instance.CreateEQParam(3, GlobalParameter.Instance.frequencies, 2, 2);
            SysVolumeParameters = new SysVolumeModel();
            BassMidHighBoostParameters = new BassMidHighBoostModel();
            LRIndependentChangedCommand = new DelegateCommand(LRIndependentChanged);
            StartupVolumeChangedCommand = new DelegateCommand<object>(StartupVolumeChanged);
            ModeVolumeIndependentChangedCommand = new DelegateCommand(ModeVolumeIndependentChanged);
            MaxVolumeChangedCommand = new DelegateCommand<object>(MaxVolumeChanged);
            MusicBoostMaxGainChangedCommand = new DelegateCommand<object>(MusicBoostMaxGainChanged);
            MusicBoostMaxAttenuationChangedCommand = new DelegateCommand<object>(MusicBoostMaxAttenuationChanged);
            VolumeChangedCommand = new DelegateCommand<object>(VolumeChanged);
            ChangedNetWordConfigCommand = new DelegateCommand(ChangedNetWordConfig);
            MicBoostMaxGainChangedCommand = new DelegateCommand<object>(MicBoostMaxGainChanged);
            MicBoostMaxAttenuationChangedCommand = new DelegateCommand<object>(MicBoostMaxAttenuationChanged);
            MusicGainValueChangedCommand = new DelegateCommand<object>(MusicGainValueChanged);
            MusicPEQ_TChangedCommand = new DelegateCommand<object>(MusicPEQ_TChanged);
            MusicFreqValueChangedCommand = new DelegateCommand<object>(MusicFreqValueChanged);
            MusicQValueChangedCommand = new DelegateCommand<object>(MusicQValueChanged);
            MicGainValueChangedCommand = new DelegateCommand<object>(MicGainValueChanged);
            MicPEQ_TChangedCommand = new DelegateCommand<object>(MicPEQ_TChanged);
            MicFreqValueChangedCommand = new DelegateCommand<object>(MicFreqValueChanged);
            MicQValueChangedCommand = new DelegateCommand<object>(MicQValueChanged);
            StepChangedCommand = new DelegateCommand<object>(StepChanged);
            LoadModeCommand = new DelegateCommand(LoadMode);
            SaveModeCommand = new DelegateCommand(SaveMode);
            UpLoadPCCommand = new DelegateCommand(UpLoadDataFromPC);
            InitialModeCommand = new DelegateCommand(InitialMode);
            SavePCCommand = new DelegateCommand(SaveDataToPC);
            DeleteCommand = new DelegateCommand(Delete);
            EnablePanelLockCommand = new DelegateCommand(IsEnablePanelLock);
            ChangePanelLockPassWordCommand = new DelegateCommand(ChangePanelLockPassWord);
            MusictoMainOutputHigh_PassTypeChangedCommand = new DelegateCommand(MusictoMainOutputHigh_PassTypeChanged);
            MusictoMainOutputHigh_PassCutoffFrequencyChangedCommand = new DelegateCommand(MusictoMainOutputHigh_PassCutoffFrequencyChanged);
            Auto_Sing_DisCo_ChangedCommand = new DelegateCommand<object>(Auto_Sing_DisCo_Changed);
            SelectionChangedCommand = new DelegateCommand<object>(SelectionChanged);
            // Passes UpdateControlRegion to the aggregator helper under the SettingView key, so
            // other views can ask this page to refresh.
            Extensions.UpdateControlRegion(Aggregator, UpdateControlRegion, "SettingView");

            // After device initialization finishes, the page is refreshed from GlobalParameter.
            DataHandler.FinishInitEvent += (s, e) =>
            {
                UpdateControlRegion(null);
            };
            // Runs after each load from the device finishes. During a PC load it drives the queue:
            // every finished upload sends the next file.
            DataHandler.LoadFinishEvent += async (s, e) =>
            {

                if (GlobalParameter.Instance.IsLoadPC)
                {
                    // Progress restarts at 0 for each file in the queue.
                    GlobalParameter.Instance.PcDownLoadProgres = 0;
                    // Sends the next queued file. A result of -1 means the queue was already
                    // empty, so the load that just finished was the last one.
                    int ok = await UpAlldataFromPC();
                    //加载完成
                    if (-1 == ok)
                    {
                        // Hides the progress view with a completion message and clears IsLoadPC,
                        // so later load events take the other branch. Then it refreshes the page
                        // from the loaded values.
                        var close1 = NLogConfig.Lang == 0 ? "下载PC数据完成" : "Downloading Data completed.";
                        GlobalParameter.Instance.IsLoadPC = false;
                        Aggregator.GetEvent<UpdataDeviceEvent>().Publish(new PCLoadMode() { IsShow = false, Message = close1 });
                        UpdateControlRegion(null);
                    }
                }
                else if (GlobalParameter.Instance.IsLoadMode)
                {
                    // A mode load started by LoadMode only needs the page refreshed.
                    UpdateControlRegion(null);
                }
            };
            IsChanged = true;
        }

        /// <summary>
        /// Sends ModeIndex as one ushort on channel 30 under
        /// DeviceSettingsParameterId.RecordingScoreInterfaceDisplay, then shows a confirmation.
        /// Offline, nothing is sent and no message appears. IsChanged is false for the duration.
        /// </summary>
        private void InitialMode()
        {
            IsChanged = false;
            if (CommunicationFactory.communication.IsOnline)
            {
                ushort[] data = new ushort[1];
                data[0] = (ushort)ModeIndex;
                CommunicationFactory.communication.SendCommand(AudioChannels.DeviceSettings, DeviceSettingsParameterId.RecordingScoreInterfaceDisplay, data, ReadWriteEnums.WriteCtl);
                var msg1 = NLogConfig.Lang == 0 ? "初始模式设置成功" : "Initial mode setup successful.";
                var title = string.Empty;
                MaterialMessageBox.Show(msg1, title);
            }
            IsChanged = true;
        }

        /// <summary>
        /// obj is the text of the chosen button. "Auto" only sets AutoOrManual to 0. "Sing" and
        /// "Disco" set manual (1), with SingingOrDancingMode 0 or 1, and send that choice first.
        /// Every text then publishes UpdataAutoSingDiscoEvent and sends AutoOrManual, so the
        /// auto/manual word always reaches the device last. Unknown text changes nothing but still
        /// sends the current value.
        /// </summary>
        private void Auto_Sing_DisCo_Changed(object obj)
        {
            string mode = (string)obj;
            switch (mode)
            {
                case "Auto":
                    GlobalParameter.Instance.MusicParameters.AutoOrManual = 0;
                    break;
                case "Sing":
                    GlobalParameter.Instance.MusicParameters.AutoOrManual = 1;
                    GlobalParameter.Instance.MusicParameters.SingingOrDancingMode = 0;
                    // The sing/dance choice goes out before the auto/manual word sent below.
                    if (CommunicationFactory.communication.IsOnline)
                    {
                        ushort[] data = new ushort[1];
                        data[0] = (ushort)GlobalParameter.Instance.MusicParameters.SingingOrDancingMode;
                        CommunicationFactory.communication.SendCommand((byte)0, MusicLeftParameterId.SingDanceSelection, data, ReadWriteEnums.WriteCtl);
                    }
                    break;
                case "Disco":
                    GlobalParameter.Instance.MusicParameters.AutoOrManual = 1;
                    GlobalParameter.Instance.MusicParameters.SingingOrDancingMode = 1;
                    if (CommunicationFactory.communication.IsOnline)
                    {
                        ushort[] data = new ushort[1];
                        data[0] = (ushort)GlobalParameter.Instance.MusicParameters.SingingOrDancingMode;
                        CommunicationFactory.communication.SendCommand((byte)0, MusicLeftParameterId.SingDanceSelection, data, ReadWriteEnums.WriteCtl);
                    }
                    break;
            }
            // Tells the other views that the auto/sing/disco state has changed.
            Aggregator.GetEvent<UpdataAutoSingDiscoEvent>().Publish(true);
            if (CommunicationFactory.communication.IsOnline)
            {
                ushort[] data = new ushort[1];
                data[0] = (ushort)GlobalParameter.Instance.MusicParameters.AutoOrManual;
                CommunicationFactory.communication.SendCommand((byte)0, MusicLeftParameterId.AutoManualSelection, data, ReadWriteEnums.WriteCtl);
            }

        }

        /// <summary>
        /// Copies .h1dat files from a clipboard file list into the Mode folder. The grid picks them
        /// up through the watcher's OnCreated, not from this method.
        /// </summary>
        private void Paste()
        {
            IDataObject iData = Clipboard.GetDataObject();
            // Only a file-drop list is handled; text or any other clipboard content is ignored.
            if ((iData != null) && (iData.GetDataPresent(DataFormats.FileDrop)))
            {

                string[] files = (string[])iData.GetData(DataFormats.FileDrop);
                if ((files != null) && (files.Length >= 0))
                {
                    string directoryPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Mode");
                    foreach (string item in files)
                    {
                        // Any path that contains h1dat anywhere in it is taken.
                        if (item.Contains("h1dat"))
                        {
                            // 获取文件名
                            string FileSaveName = Path.GetFileNameWithoutExtension(item);
                            // The target keeps the source file name: pasting a.h1dat from any
                            // folder writes Mode\a.h1dat.
                            string fileName = Path.Combine(directoryPath, FileSaveName + ".h1dat");
                            //为了防止文件被覆盖
                            if (item == fileName)
                            {
                                // Copy puts paths from this same folder on the clipboard, so
                                // pasting them back always lands here.
                                continue;
                            }
                            // Looks for a row with the same name. OK ends the search and lets the
                            // copy overwrite; Cancel returns and abandons this file and every
                            // later file in the list.
                            foreach (var fil in DataGridItemSource)
                            {
                                if (fil != null)
                                {
                                    FileModel file = fil;
                                    if (file.FileName == FileSaveName)
                                    {
                                        var msg1 = NLogConfig.Lang == 0 ? "当前存在相同名称，是否覆盖当前数据？" : "Current data with the same name exists. Do you want to overwrite the current data?";
                                        var title = NLogConfig.Lang == 0 ? "警告！！！" : "Warning";
                                        if (MaterialMessageBox.ShowWithCancel(msg1, title) == System.Windows.MessageBoxResult.OK)
                                        {
                                            break;
                                        }
                                        else
                                        {
                                            return;
                                        }
                                    }
                                }

                            }
                            // Overwrite is allowed because any name clash was confirmed above. The
                            // read-only flag is then cleared, since File.Delete in Delete and a
                            // later overwrite by File.Copy both fail on a read-only file.
                            File.Copy(item, fileName,true);
                            // 获取当前文件属性
                            FileAttributes fileAttributes = File.GetAttributes(fileName);

                            // 移除只读属性
                            fileAttributes &= ~FileAttributes.ReadOnly;

                            // 设置更新后的文件属性
                            File.SetAttributes(fileName, fileAttributes);
                        }
                    }
                }
            }
        }



        /// <summary>
        /// Puts the full Mode-folder paths of the selected rows on the clipboard as a file-drop
        /// list, which Explorer or Paste can use. Paths are built from row names and not checked on
        /// disk. With nothing selected the list is empty.
        /// </summary>
        private void Copy()
        {
            List<String> SelectNames = DataGridItemSource.ToList().Where<FileModel>(t=>t.IsSelected).ToList().Select(item => item.FileName).ToList();
            string directoryPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Mode");
            // 创建文件路径列表
            List<string> filePaths = new List<string>();
            foreach (string fileName in SelectNames)
            {
                string path = Path.Combine(directoryPath, fileName + ".h1dat");
                filePaths.Add(path);
            }
            Clipboard.SetDataObject(new DataObject(DataFormats.FileDrop,filePaths.ToArray() ));
        }

        /// <summary>
        /// obj is the grid's selected-items collection. Selection order sets FileMode: picking C,
        /// A, B gives C slot 0, A slot 1 and B slot 2. In multi-file loads, UpAlldataFromPC writes
        /// each file to those device modes.
        /// </summary>
        private void SelectionChanged(object obj)
        {
            // Ignored while code is updating the page.
            if (!IsChanged)
            {
                return;
            }
            // Every row's mode marker is hidden first, then shown again only on the rows of a
            // multi-selection.
            foreach (var item in DataGridItemSource)
            {
                item._Visibility = Visibility.Hidden;
            }
            List<FileModel> SelectedItems = (obj as ObservableCollection<object>).Cast<FileModel>().ToList();

            if (SelectedItems.Count >=2)
            {
                foreach (var item in SelectedItems)
                {
                    item._Visibility = Visibility.Visible;
                }
            }
            int count = SelectedItems.Count;
            // More than 16 rows cannot fit the 16 mode slots. The error returns before FileMode,
            // FileSaveName and IsHideMode are touched, but after the row markers above have been
            // set.
            if (count > 16)
            {
                var msg1 = NLogConfig.Lang == 0 ? "选择数量超出范围，最大只支持16个！！！" : "The number of selected items is out of range. A maximum of 16 items are supported!";
                var title = NLogConfig.Lang == 0 ? "错误！！！" : "Error";
                MaterialMessageBox.ShowError(msg1, title);
                return;
            }
            for (int i = 0; i < count; i++)
            {
                SelectedItems[i].FileMode = i;
            }
            List<string> FileNames = SelectedItems.Select(item => item.FileName).ToList();
            // With one row this is just its name; with several it becomes, for example, "a,b".
            FileSaveName = string.Join(",", FileNames);
            if (FileNames.Count >= 2)
            {
                IsHideMode = Visibility.Visible;
            }
            else
            {
                IsHideMode = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Watches the Mode folder and its subfolders for .h1dat files that are created, deleted or
        /// renamed. The watcher is held in a field so it lives as long as the view model.
        /// </summary>
        private void NotificationFiles(string currentDirectory)
        {
            watcher = new FileSystemWatcher(currentDirectory)
            {
                NotifyFilter = NotifyFilters.LastAccess | NotifyFilters.LastWrite
                | NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.Attributes | NotifyFilters.Size | NotifyFilters.LastWrite | NotifyFilters.LastAccess | NotifyFilters.CreationTime | NotifyFilters.Security
            };
            watcher.Created += OnCreated;
            watcher.Deleted += OnDeleted;
            watcher.Renamed += OnRenamed;
            // The filter is set before EnableRaisingEvents, so events only ever arrive for .h1dat
            // names.
            watcher.Filter = "*.h1dat";
            watcher.IncludeSubdirectories = true;
            watcher.EnableRaisingEvents = true;
        }

        /// <summary>
        /// Watcher events arrive off the UI thread, so each handler sends its grid change through
        /// the Dispatcher; the bound ObservableCollection may only be changed on the UI thread. A
        /// rename updates the row found by its old name, and a name not in the grid is ignored.
        /// </summary>
        private void OnRenamed(object sender, RenamedEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                string oldName = Path.GetFileNameWithoutExtension(e.OldName);
                string FileSaveName = Path.GetFileNameWithoutExtension(e.Name);

                FileModel renamedItem = DataGridItemSource.FirstOrDefault(x => x.FileName == oldName);
                if (renamedItem != null)
                {
                    renamedItem.FileName = FileSaveName;
                }

            }));
        }

        FileSystemWatcher watcher;

        /// <summary>
        /// Adds a row at the end, numbered Count + 1, unless a row with that name already exists.
        /// That check covers overwrites from Paste or SaveDataToPC and files already found at
        /// startup.
        /// </summary>
        private void OnCreated(object sender, FileSystemEventArgs e)
        {

            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                string FileSaveName = Path.GetFileNameWithoutExtension(e.Name);
                if (!DataGridItemSource.Any<FileModel>(t=>t.FileName== FileSaveName))
                {
                    int FileNum = DataGridItemSource.Count + 1;
                    DataGridItemSource.Add(new FileModel() { FileNum = FileNum, FileName = FileSaveName, FileMode = 0 });
                }
            }));
        }

        /// <summary>
        /// Removes the deleted file's row if one exists, then renumbers all rows 1..n. Delete
        /// removes its own rows first, so for those files the check finds nothing here and only the
        /// renumbering runs.
        /// </summary>
        private void OnDeleted(object sender, FileSystemEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                string FileName = Path.GetFileNameWithoutExtension(e.Name);

                //检查集合中是否存在该文件名的项
                if (DataGridItemSource.Any<FileModel>(t => t.FileName == FileName))
                {
                    FileModel itemToRemove = DataGridItemSource.FirstOrDefault(t => t.FileName == FileName);
                    //移除指定的项
                    DataGridItemSource.Remove(itemToRemove);
                }

                int FileNum = 0;
                //重新排序
                foreach (var item in DataGridItemSource)
                {
                    FileNum++;
                    item.FileNum = FileNum;
                }
            }));

        }
        #endregion


        #region 实时捕捉频谱 DelegateCommand CaptureSpectrumCommand;
        /// <summary>
        /// Runs after the capture toggle has already flipped IsCapture. With the spectrum off, it
        /// resets the toggle and shows an error. With the service started, true pauses and false
        /// restarts, and the choice is written to the user settings. Any exception is shown as an
        /// error message.
        /// </summary>
        private void CaptureSpectrum()
        {
            try
            {
                if (!SpectrumOnOff)
                {
                    IsCapture = false;
                    var msg1 = NLogConfig.Lang == 0 ? "未打开频谱" : "Spectrum not opened.";
                    var title = NLogConfig.Lang == 0 ? "错误" : "Error";
                    MaterialMessageBox.ShowError(msg1, title);
                    return;
                }
                // If the service has not been started, the toggle changes nothing here.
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
                var msg1 = NLogConfig.Lang == 0 ? "捕捉频谱出错" : "Error capturing spectrum.";
                var title = NLogConfig.Lang == 0 ? "错误" : "Error";
                MaterialMessageBox.ShowError(msg1, title);
            }

        }
        /// <summary>
        /// Runs after SpectrumOnOff has been toggled. On starts capture for module AUX; off stops
        /// it and clears IsCapture. The state goes to the user settings and out through
        /// ShowSpectrumEvent.
        /// </summary>
        private void OpenOrCloseSpectrum()
        {
            try
            {
                if (SpectrumOnOff)
                {
                    soundCaptureSerive.ModuleName = "AUX";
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
                // A failure is reported as a missing recording device and forces the switch, and
                // its stored setting, back to off.
                SpectrumOnOff = false;
                Properties.Settings.Default.SpectrumOnOff = SpectrumOnOff;
                var msg1 = NLogConfig.Lang == 0 ? "找不到录音设备" : "Recording device not found.";
                var title = NLogConfig.Lang == 0 ? "错误" : "Error";
                MaterialMessageBox.ShowError(msg1, title);
            }
        }
        #endregion

        /// <summary>
        /// A string parameter becomes the save name; any other parameter is ignored.
        /// </summary>
        private void SelectedCellsChanged(object obj)
        {
            if (obj is string str)
            {
                FileSaveName = str;
            }
        }

        #region 保存模式
        /// <summary>
        /// Copies the stored name of the newly selected mode into ModeName. It does nothing while
        /// code is changing the selection or when nothing is selected (-1).
        /// </summary>
        private void ModeComboxChanged()
        {
            if (!IsChanged)
            {
                return;
            }
            if (-1 != ModeIndex)
            {
                ModeName = GlobalParameter.Instance.ModeItemSource[ModeIndex];

            }
        }
        #endregion


        #region 网络配置
        /// <summary>
        /// An empty address leaves the stored one in place. The port is stored every time, and then
        /// NLogConfig saves both.
        /// </summary>
        private void ChangedNetWordConfig()
        {

            if (!string.IsNullOrEmpty(ControlerIP)) { NLogConfig.ControlerIP = ControlerIP; }
            NLogConfig.ControlerPort = ControlerPort;
            NLogConfig.SaveSystemParameter();
        }

        #endregion


        #region 刷新模组界面
        /// <summary>
        /// Pulls every value this page shows from GlobalParameter into the bound properties.
        /// IsChanged is false for the whole run, so change commands fired by these property writes
        /// return without clamping, caching or sending. It is set back to true only at the end.
        /// </summary>
        private void UpdateControlRegion(MenuModel model)
        {
            IsChanged = false;
            //自动还是手动
            if (0 == GlobalParameter.Instance.MusicParameters.AutoOrManual)
            {
                // AutoOrManual 0 means Auto. Otherwise SingingOrDancingMode 0 gives Sing (1) and 1
                // gives Disco (2). Any other mode value leaves the previous selection in place.
                Auto_Sing_DisCo = 0;
            }
            else if (0 == GlobalParameter.Instance.MusicParameters.SingingOrDancingMode)
            {
                Auto_Sing_DisCo = 1;
            }
            else if (1 == GlobalParameter.Instance.MusicParameters.SingingOrDancingMode)
            {
                Auto_Sing_DisCo = 2;
            }
            // Combobox entries become "1-Name" through "16-Name"; both lists must hold sixteen
            // items.
            for (int i = 0; i < 16; i++)
            {
                ModeItemSource[i] = (i + 1) + "-" + GlobalParameter.Instance.ModeItemSource[i];
            }
            // An empty stored address keeps whatever address the page already shows.
            if (!string.IsNullOrEmpty(NLogConfig.ControlerIP)) { ControlerIP = NLogConfig.ControlerIP; }

            ControlerPort = NLogConfig.ControlerPort;

            // ModeIndex and ModeName follow the device's current user mode, which must be 0..15
            // for the name lookup.
            ModeIndex = GlobalParameter.Instance.CurrentUserMode;

            ModeName = GlobalParameter.Instance.ModeItemSource[ModeIndex];
            PanelLock = GlobalParameter.Instance.PanelLock;

            MusictoMainOutputHigh_PassType = GlobalParameter.Instance.MusicParameters.MusictoMainOutputHigh_PassType;
            MusictoMainOutputHigh_PassCutoffFrequency = GlobalParameter.Instance.MusicParameters.MusictoMainOutputHigh_PassCutoffFrequency;


            SysVolumeParameters.MusicVolume = GlobalParameter.Instance.SysVolumeParameters.MusicVolume;
            SysVolumeParameters.MicrophoneVolume = GlobalParameter.Instance.SysVolumeParameters.MicrophoneVolume;
            SysVolumeParameters.SoundEffectVolume = GlobalParameter.Instance.SysVolumeParameters.SoundEffectVolume;



            // Step 0 gives a 0.2 dB slider step; step 4 gives 1.0.
            GainSmallChange = (GlobalParameter.Instance.BassMidHighBoostParameters.GainStep + 1) * 0.2;
            BassMidHighBoostParameters.GainStep = GlobalParameter.Instance.BassMidHighBoostParameters.GainStep;



            // AllEQParam[21] holds the music EQ. The music gain, type, frequency and Q commands
            // also send on channel 21.
            byte ChannelEnums = 21;
            for (int i = 0; i < MusicEQParam.AmountOfDot; i++)
            {
                MusicEQParam.GFQT[i].PEQ_T = GlobalParameter.Instance.AllEQParam[ChannelEnums].GFQT[i].PEQ_T;
                // For types 2 and 3 the Q slider shows the stored SValue instead of QValue;
                // MusicQValueChanged writes it back to that same slot.
                if (3 == MusicEQParam.GFQT[i].PEQ_T || 2 == MusicEQParam.GFQT[i].PEQ_T)
                {
                    MusicEQParam.GFQT[i].QValue = GlobalParameter.Instance.AllEQParam[ChannelEnums].GFQT[i].SValue;
                }
                else
                {
                    MusicEQParam.GFQT[i].QValue = GlobalParameter.Instance.AllEQParam[ChannelEnums].GFQT[i].QValue;
                }

                MusicEQParam.GFQT[i].Gain = GlobalParameter.Instance.AllEQParam[ChannelEnums].GFQT[i].Gain;

                MusicEQParam.GFQT[i].Freq = GlobalParameter.Instance.AllEQParam[ChannelEnums].GFQT[i].Freq;

                // Bar heights convert gain to pixels. Positive gain fills TopHideHeight at
                // 35.333/12 per dB; zero or negative gain fills HideHeight at 70.667/24 per dB,
                // the same 2.944 per dB. Gain 6 gives TopHideHeight 17.667; gain -12 gives
                // HideHeight 35.333.
                if (MusicEQParam.GFQT[i].Gain > 0)
                {
                    MusicEQParam.GFQT[i].HideHeight = 0;

                    MusicEQParam.GFQT[i].TopHideHeight = ((double)MusicEQParam.GFQT[i].Gain / 12) * 35.333333333333336;
                }
                else if (MusicEQParam.GFQT[i].Gain <= 0)
                {

                    MusicEQParam.GFQT[i].HideHeight = (Math.Abs(MusicEQParam.GFQT[i].Gain) / 24) * 70.666666666666668; ;

                    MusicEQParam.GFQT[i].TopHideHeight = 0;
                }
            }


            // High-cut and low-cut values and types are copied unchanged.
            MusicEQParam.H_VAL = GlobalParameter.Instance.AllEQParam[ChannelEnums].H_VAL;

            MusicEQParam.HType = GlobalParameter.Instance.AllEQParam[ChannelEnums].HType;

            MusicEQParam.L_VAL = GlobalParameter.Instance.AllEQParam[ChannelEnums].L_VAL;

            MusicEQParam.LType = GlobalParameter.Instance.AllEQParam[ChannelEnums].LType;



            // AllEQParam[22] holds the mic EQ. The mic commands send on channel 21 but cache at
            // index 21 + 1.
            byte ChannelEnums1 = 22;
            for (int i = 0; i < MicEQParam.AmountOfDot; i++)
            {
                MicEQParam.GFQT[i].PEQ_T = GlobalParameter.Instance.AllEQParam[ChannelEnums1].GFQT[i].PEQ_T;
                if (MicEQParam.GFQT[i].PEQ_T == 3 || MicEQParam.GFQT[i].PEQ_T == 2)
                {
                    MicEQParam.GFQT[i].QValue = GlobalParameter.Instance.AllEQParam[ChannelEnums1].GFQT[i].SValue;
                }
                else
                {
                    MicEQParam.GFQT[i].QValue = GlobalParameter.Instance.AllEQParam[ChannelEnums1].GFQT[i].QValue;
                }

                MicEQParam.GFQT[i].Gain = GlobalParameter.Instance.AllEQParam[ChannelEnums1].GFQT[i].Gain;

                MicEQParam.GFQT[i].Freq = GlobalParameter.Instance.AllEQParam[ChannelEnums1].GFQT[i].Freq;



                // Same height rule as the music bars above.
                if (MicEQParam.GFQT[i].Gain > 0)
                {
                    MicEQParam.GFQT[i].HideHeight = 0;

                    MicEQParam.GFQT[i].TopHideHeight = ((double)MicEQParam.GFQT[i].Gain / 12) * 35.333333333333336;
                }
                else if (MicEQParam.GFQT[i].Gain <= 0)
                {

                    MicEQParam.GFQT[i].HideHeight = (Math.Abs(MicEQParam.GFQT[i].Gain) / 24) * 70.666666666666668;
                    MicEQParam.GFQT[i].TopHideHeight = 0;
                }
            }
            MicEQParam.H_VAL = GlobalParameter.Instance.AllEQParam[ChannelEnums1].H_VAL;

            MicEQParam.HType = GlobalParameter.Instance.AllEQParam[ChannelEnums1].HType;

            MicEQParam.L_VAL = GlobalParameter.Instance.AllEQParam[ChannelEnums1].L_VAL;

            MicEQParam.LType = GlobalParameter.Instance.AllEQParam[ChannelEnums1].LType;

            // The limits are copied after the EQ gains; the gains above are taken as stored and
            // are not clamped against these limits.
            BassMidHighBoostParameters.MicLowBoostMaxAttenuation = GlobalParameter.Instance.BassMidHighBoostParameters.MicLowBoostMaxAttenuation;
            BassMidHighBoostParameters.MicMidBoostMaxAttenuation = GlobalParameter.Instance.BassMidHighBoostParameters.MicMidBoostMaxAttenuation;
            BassMidHighBoostParameters.MicHighBoostMaxAttenuation = GlobalParameter.Instance.BassMidHighBoostParameters.MicHighBoostMaxAttenuation;

            BassMidHighBoostParameters.MicLowBoostMaxGain = GlobalParameter.Instance.BassMidHighBoostParameters.MicLowBoostMaxGain;
            BassMidHighBoostParameters.MicMidBoostMaxGain = GlobalParameter.Instance.BassMidHighBoostParameters.MicMidBoostMaxGain;
            BassMidHighBoostParameters.MicHighBoostMaxGain = GlobalParameter.Instance.BassMidHighBoostParameters.MicHighBoostMaxGain;

            BassMidHighBoostParameters.MusicLowBoostMaxAttenuation = GlobalParameter.Instance.BassMidHighBoostParameters.MusicLowBoostMaxAttenuation;
            BassMidHighBoostParameters.MusicMidBoostMaxAttenuation = GlobalParameter.Instance.BassMidHighBoostParameters.MusicMidBoostMaxAttenuation;
            BassMidHighBoostParameters.MusicHighBoostMaxAttenuation = GlobalParameter.Instance.BassMidHighBoostParameters.MusicHighBoostMaxAttenuation;
            BassMidHighBoostParameters.MusicLowBoostMaxGain = GlobalParameter.Instance.BassMidHighBoostParameters.MusicLowBoostMaxGain;
            BassMidHighBoostParameters.MusicMidBoostMaxGain = GlobalParameter.Instance.BassMidHighBoostParameters.MusicMidBoostMaxGain;
            BassMidHighBoostParameters.MusicHighBoostMaxGain = GlobalParameter.Instance.BassMidHighBoostParameters.MusicHighBoostMaxGain;
            SysVolumeParameters.MusicMaxVolume = GlobalParameter.Instance.SysVolumeParameters.MusicMaxVolume;
            SysVolumeParameters.MicrophoneMaxVolume = GlobalParameter.Instance.SysVolumeParameters.MicrophoneMaxVolume;
            SysVolumeParameters.SoundEffectMaxVolume = GlobalParameter.Instance.SysVolumeParameters.SoundEffectMaxVolume;
            SysVolumeParameters.MusicStartupVolume = GlobalParameter.Instance.SysVolumeParameters.MusicStartupVolume;
            SysVolumeParameters.MicrophoneStartupVolume = GlobalParameter.Instance.SysVolumeParameters.MicrophoneStartupVolume;
            SysVolumeParameters.SoundEffectStartupVolume = GlobalParameter.Instance.SysVolumeParameters.SoundEffectStartupVolume;


            SysVolumeParameters.ModeVolumeIndependent = GlobalParameter.Instance.SysVolumeParameters.ModeVolumeIndependent;

            LRIndependent = GlobalParameter.Instance.LRIndependent;

            // The switch texts follow the language in effect when the refresh runs.
            if (SysVolumeParameters.ModeVolumeIndependent == 0)
            {
                ModeVolumeIndependentStr = NLogConfig.Lang == 0 ? "关" : "OFF";
            }
            else
            {
                ModeVolumeIndependentStr = NLogConfig.Lang == 0 ? "开" : "ON";
            }


            if (!LRIndependent)
            {
                LRIndependentStr = NLogConfig.Lang == 0 ? "关" : "OFF";
            }
            else
            {
                LRIndependentStr = NLogConfig.Lang == 0 ? "开" : "ON";
            }

            IsChanged = true;

        }
        #endregion

        #region 音乐到主输出高通
        /// <summary>
        /// Stores the new cutoff in MusicParameters. Online, it sends on channel 0, parameter 92,
        /// the FreqTable index that FindClosestIndex returns for the cutoff.
        /// </summary>
        private void MusictoMainOutputHigh_PassCutoffFrequencyChanged()
        {
            if (!IsChanged) { return; }
            byte ParameterId = 92;
            byte ChannelEnums = 0;
            GlobalParameter.Instance.MusicParameters.MusictoMainOutputHigh_PassCutoffFrequency = MusictoMainOutputHigh_PassCutoffFrequency;
            if (CommunicationFactory.communication.IsOnline)
            {
                ushort[] data = new ushort[1];
                data[0] = (ushort)GlobalParameter.Instance.FindClosestIndex(MusictoMainOutputHigh_PassCutoffFrequency, ValuesTab.FreqTable);
                CommunicationFactory.communication.SendCommand(ChannelEnums, ParameterId, data, ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// Stores the high-pass type and, online, sends it unchanged on channel 0, parameter 91.
        /// </summary>
        private void MusictoMainOutputHigh_PassTypeChanged()
        {
            if (!IsChanged) { return; }
            byte ParameterId = 91;
            byte ChannelEnums = 0;
            GlobalParameter.Instance.MusicParameters.MusictoMainOutputHigh_PassType = MusictoMainOutputHigh_PassType;
            if (CommunicationFactory.communication.IsOnline)
            {
                ushort[] data = new ushort[1];
                data[0] = MusictoMainOutputHigh_PassType;
                CommunicationFactory.communication.SendCommand(ChannelEnums, ParameterId, data, ReadWriteEnums.WriteCtl);
            }
        }
        #endregion

        #region 音量
        /// <summary>
        /// 设置音量
        /// </summary>
        /// <param name="obj"></param>
        private void VolumeChanged(object obj)
        {
            // obj is "Music", "Mic" or "Effect". The volume is capped at its max, so music 90 with
            // max 80 becomes 80. It is then cached and sent on channel 25 with id 0 for Mic, 1 for
            // Music and 2 for Effect. IsChanged stays false while the cap writes the bound value,
            // so any change that write raises is ignored.
            if (!IsChanged) { return; }
            IsChanged = false;
            string type = obj.ToString();
            byte ParameterId = 0;
            ushort data = 0;

            switch (type)
            {
                case "Music":
                    if (SysVolumeParameters.MusicVolume >= SysVolumeParameters.MusicMaxVolume)
                    {
                        SysVolumeParameters.MusicVolume = SysVolumeParameters.MusicMaxVolume;
                    }
                    GlobalParameter.Instance.SysVolumeParameters.MusicVolume = SysVolumeParameters.MusicVolume;
                    ParameterId = 1;
                    data = SysVolumeParameters.MusicVolume;
                    break;
                case "Mic":
                    if (SysVolumeParameters.MicrophoneVolume >= SysVolumeParameters.MicrophoneMaxVolume)
                    {
                        SysVolumeParameters.MicrophoneVolume = SysVolumeParameters.MicrophoneMaxVolume;
                    }
                    GlobalParameter.Instance.SysVolumeParameters.MicrophoneVolume = SysVolumeParameters.MicrophoneVolume;
                    ParameterId = 0;
                    data = SysVolumeParameters.MicrophoneVolume;
                    break;
                case "Effect":
                    if (SysVolumeParameters.SoundEffectVolume >= SysVolumeParameters.SoundEffectMaxVolume)
                    {
                        SysVolumeParameters.SoundEffectVolume = SysVolumeParameters.SoundEffectMaxVolume;
                    }
                    GlobalParameter.Instance.SysVolumeParameters.SoundEffectVolume = SysVolumeParameters.SoundEffectVolume;
                    ParameterId = 2;
                    data = SysVolumeParameters.SoundEffectVolume;
                    break;
            }
            if (CommunicationFactory.communication.IsOnline)
            {
                // Channel 25 is the slot CreateDownLoadPacket sends as VolumeSettings.
                byte ChannelEnums = 25;
                ushort[] datas = new ushort[1];
                datas[0] = data;
                CommunicationFactory.communication.SendCommand(ChannelEnums, ParameterId, datas, ReadWriteEnums.WriteCtl);
            }
            IsChanged = true;
        }

        /// <summary>
        /// Fills the combobox with Mode1..Mode16, the sixteen entries that later code indexes
        /// directly.
        /// </summary>
        private void CreateDate()
        {
            ModeItemSource = new ObservableCollection<string>();
            for (int i = 0; i <= 15; i++)
            {
                ModeItemSource.Add($"Mode{i + 1}");
            }
        }
        #endregion


        #region 音乐和话筒-滤波器
        #region 音乐滤波器增益
        /// <summary>
        /// 音乐滤波器增益
        /// </summary>
        private void SetMusicGainLimit(int PEQ_N)
        {
            // Clamps point PEQ_N of the music EQ into [attenuation limit, gain limit] for its
            // band: 0 is low, 1 mid, 2 high. Other indices are left unchanged, and only the page
            // model changes. Example: with a low max gain of 6, a gain of 7.4 becomes 6.
            switch (PEQ_N)
            {
                case 0:
                    if (MusicEQParam.GFQT[PEQ_N].Gain >= BassMidHighBoostParameters.MusicLowBoostMaxGain)
                    {
                        MusicEQParam.GFQT[PEQ_N].Gain = (float)BassMidHighBoostParameters.MusicLowBoostMaxGain;
                    }
                    if (MusicEQParam.GFQT[PEQ_N].Gain <= BassMidHighBoostParameters.MusicLowBoostMaxAttenuation)
                    {
                        MusicEQParam.GFQT[PEQ_N].Gain = (float)BassMidHighBoostParameters.MusicLowBoostMaxAttenuation;
                    }

                    break;
                case 1:
                    if (MusicEQParam.GFQT[PEQ_N].Gain >= BassMidHighBoostParameters.MusicMidBoostMaxGain)
                    {
                        MusicEQParam.GFQT[PEQ_N].Gain = (float)BassMidHighBoostParameters.MusicMidBoostMaxGain;
                    }
                    if (MusicEQParam.GFQT[PEQ_N].Gain <= BassMidHighBoostParameters.MusicMidBoostMaxAttenuation)
                    {
                        MusicEQParam.GFQT[PEQ_N].Gain = (float)BassMidHighBoostParameters.MusicMidBoostMaxAttenuation;
                    }
                    break;
                case 2:
                    if (MusicEQParam.GFQT[PEQ_N].Gain >= BassMidHighBoostParameters.MusicHighBoostMaxGain)
                    {
                        MusicEQParam.GFQT[PEQ_N].Gain = (float)BassMidHighBoostParameters.MusicHighBoostMaxGain;
                    }
                    if (MusicEQParam.GFQT[PEQ_N].Gain <= BassMidHighBoostParameters.MusicHighBoostMaxAttenuation)
                    {
                        MusicEQParam.GFQT[PEQ_N].Gain = (float)BassMidHighBoostParameters.MusicHighBoostMaxAttenuation;
                    }
                    break;
            }
        }

        /// <summary>
        /// 音乐滤波器增益
        /// </summary>
        /// <param name="obj"></param>
        private void MusicGainValueChanged(object num)
        {
            // num is the 1-based point number. The gain is snapped to the 0.2 dB grid, clamped to
            // its band limits, converted to bar heights and cached in AllEQParam[21]. Online, it
            // is sent as (gain + 24) / 0.2: -24 dB gives 0, 0 dB gives 120, -3.4 dB gives 103.
            if (num == null || !IsChanged) { return; }
            IsChanged = false;

            int PEQ_N = Convert.ToInt32(num.ToString()) - 1;
            // Snap example: 3.13 is 15.65 steps, which rounds to 16, giving 3.2.
            MusicEQParam.GFQT[PEQ_N].Gain = (float)(Math.Round(MusicEQParam.GFQT[PEQ_N].Gain / 0.2d) * 0.2);

            // Clamping comes after the snap, so a limit value always wins over the rounded value.
            SetMusicGainLimit(PEQ_N);

            if (MusicEQParam.GFQT[PEQ_N].Gain > 0)
            {
                MusicEQParam.GFQT[PEQ_N].HideHeight = 0;

                MusicEQParam.GFQT[PEQ_N].TopHideHeight = MusicEQParam.GFQT[PEQ_N].Gain / 12 * 35.333333333333336;

            }
            else if (MusicEQParam.GFQT[PEQ_N].Gain <= 0)
            {
                MusicEQParam.GFQT[PEQ_N].HideHeight = Math.Abs(MusicEQParam.GFQT[PEQ_N].Gain) / 24 * 70.666666666666668;

                MusicEQParam.GFQT[PEQ_N].TopHideHeight = 0;

            }

            // Music point n uses these ids: 1 + 5n type, 2 + 5n frequency, 3 + 5n gain, 4 + 5n Q,
            // 5 + 5n SValue. Point 2 therefore sends its gain as id 13.
            byte ParameterId = (byte)(3 + PEQ_N * 5);
            byte ChannelEnums = 21;
            //更新全局缓存
            GlobalParameter.Instance.AllEQParam[ChannelEnums].GFQT[PEQ_N].Gain = MusicEQParam.GFQT[PEQ_N].Gain;
            if (CommunicationFactory.communication.IsOnline)
            {
                ushort gain = (ushort)Math.Round((MusicEQParam.GFQT[PEQ_N].Gain + 24) / 0.2);
                ushort[] data = new ushort[1];
                data[0] = gain;
                CommunicationFactory.communication.SendCommand(ChannelEnums, ParameterId, data, ReadWriteEnums.WriteCtl);
            }
            IsChanged = true;
        }

        /// <summary>
        /// 音乐滤波器Q值
        /// </summary>
        /// <param name="obj"></param>
        private void MusicQValueChanged(object obj)
        {
            // Types 0 and 1 keep their value in QValue and send id 4 + 5n. All other types cap the
            // value at 2, keep it in SValue and send id 5 + 5n. Either way the device gets the
            // EQ_QTab index from FindClosestIndex. Example: obj "2" (n = 1) of type 3 with value
            // 3.5 is capped to 2 and sent as id 10.
            if (obj == null || !IsChanged) { return; }
            IsChanged = false;
            int PEQ_N = Convert.ToInt32(obj.ToString()) - 1;
            byte ParameterId;
            byte ChannelEnums = 21;
            if (0 == MusicEQParam.GFQT[PEQ_N].PEQ_T || 1 == MusicEQParam.GFQT[PEQ_N].PEQ_T)
            {
                //更新全局缓存
                GlobalParameter.Instance.AllEQParam[ChannelEnums].GFQT[PEQ_N].QValue = MusicEQParam.GFQT[PEQ_N].QValue;

                ParameterId = (byte)(4 + PEQ_N * 5);
            }
            else
            {

                if (MusicEQParam.GFQT[PEQ_N].QValue >= 2)
                {
                    MusicEQParam.GFQT[PEQ_N].QValue = 2;
                }
                //更新全局缓存
                GlobalParameter.Instance.AllEQParam[ChannelEnums].GFQT[PEQ_N].SValue = MusicEQParam.GFQT[PEQ_N].QValue;
                ParameterId = (byte)(5 + PEQ_N * 5);
            }

            if (CommunicationFactory.communication.IsOnline)
            {
                ushort index = (ushort)GlobalParameter.Instance.FindClosestIndex((double)MusicEQParam.GFQT[PEQ_N].QValue, ValuesTab.EQ_QTab);
                ushort[] data = new ushort[1];
                data[0] = index;
                CommunicationFactory.communication.SendCommand(ChannelEnums, ParameterId, data, ReadWriteEnums.WriteCtl);
            }

            IsChanged = true;
        }
        /// <summary>
        /// 音乐滤波器频率
        /// </summary>
        /// <param name="obj"></param>
        private void MusicFreqValueChanged(object obj)
        {
            // Caches the frequency and sends its FreqTable index as id 2 + 5n. This handler writes
            // no bound value, so it leaves IsChanged as it is.
            if (obj == null || !IsChanged) { return; }
            int PEQ_N = Convert.ToInt32(obj.ToString()) - 1;
            byte ParameterId = (byte)(2 + PEQ_N * 5);
            byte ChannelEnums = 21;
            //更新全局缓存
            GlobalParameter.Instance.AllEQParam[ChannelEnums].GFQT[PEQ_N].Freq = MusicEQParam.GFQT[PEQ_N].Freq;
            if (CommunicationFactory.communication.IsOnline)
            {
                ushort index = (ushort)GlobalParameter.Instance.FindClosestIndex(MusicEQParam.GFQT[PEQ_N].Freq, ValuesTab.FreqTable);
                ushort[] data = new ushort[1];
                data[0] = index;
                CommunicationFactory.communication.SendCommand(ChannelEnums, ParameterId, data, ReadWriteEnums.WriteCtl);
            }
        }


        /// <summary>
        /// 音乐滤波器类型
        /// </summary>
        /// <param name="obj"></param>
        private void MusicPEQ_TChanged(object obj)
        {
            // After a type change the Q slider reloads from the cache slot the new type uses:
            // SValue for types 2 and 3, QValue otherwise. Switching from 0 to 3 and back therefore
            // restores each value. The type is cached and its number sent as id 1 + 5n.
            if (obj == null || !IsChanged) { return; }
            int PEQ_N = Convert.ToInt32(obj.ToString()) - 1;
            byte ParameterId = (byte)(1 + PEQ_N * 5);
            byte ChannelEnums = 21;
            GlobalParameter.Instance.AllEQParam[ChannelEnums].GFQT[PEQ_N].PEQ_T = MusicEQParam.GFQT[PEQ_N].PEQ_T;
            if (3 == MusicEQParam.GFQT[PEQ_N].PEQ_T || 2 == MusicEQParam.GFQT[PEQ_N].PEQ_T)
            {
                MusicEQParam.GFQT[PEQ_N].QValue = GlobalParameter.Instance.AllEQParam[ChannelEnums].GFQT[PEQ_N].SValue;
            }
            else
            {
                MusicEQParam.GFQT[PEQ_N].QValue = GlobalParameter.Instance.AllEQParam[ChannelEnums].GFQT[PEQ_N].QValue;
            }
            if (CommunicationFactory.communication.IsOnline)
            {
                ushort index = (ushort)MusicEQParam.GFQT[PEQ_N].PEQ_T;
                ushort[] data = new ushort[1];
                data[0] = index;

                CommunicationFactory.communication.SendCommand(ChannelEnums, ParameterId, data, ReadWriteEnums.WriteCtl);
            }
        }
        #endregion


        #region 话筒滤波器增益
        /// <summary>
        /// 话筒滤波器增益
        /// </summary>
        private void SetMicGainLimit(int PEQ_N)
        {
            // Same clamping as SetMusicGainLimit, against the mic low, mid and high limits.
            switch (PEQ_N)
            {
                case 0:
                    if (MicEQParam.GFQT[PEQ_N].Gain >= BassMidHighBoostParameters.MicLowBoostMaxGain)
                    {
                        MicEQParam.GFQT[PEQ_N].Gain = (float)BassMidHighBoostParameters.MicLowBoostMaxGain;
                    }
                    if (MicEQParam.GFQT[PEQ_N].Gain <= BassMidHighBoostParameters.MicLowBoostMaxAttenuation)
                    {
                        MicEQParam.GFQT[PEQ_N].Gain = (float)BassMidHighBoostParameters.MicLowBoostMaxAttenuation;
                    }

                    break;
                case 1:
                    if (MicEQParam.GFQT[PEQ_N].Gain >= BassMidHighBoostParameters.MicMidBoostMaxGain)
                    {
                        MicEQParam.GFQT[PEQ_N].Gain = (float)BassMidHighBoostParameters.MicMidBoostMaxGain;
                    }
                    if (MicEQParam.GFQT[PEQ_N].Gain <= BassMidHighBoostParameters.MicMidBoostMaxAttenuation)
                    {
                        MicEQParam.GFQT[PEQ_N].Gain = (float)BassMidHighBoostParameters.MicMidBoostMaxAttenuation;
                    }
                    break;
                case 2:
                    if (MicEQParam.GFQT[PEQ_N].Gain >= BassMidHighBoostParameters.MicHighBoostMaxGain)
                    {
                        MicEQParam.GFQT[PEQ_N].Gain = (float)BassMidHighBoostParameters.MicHighBoostMaxGain;
                    }
                    if (MicEQParam.GFQT[PEQ_N].Gain <= BassMidHighBoostParameters.MicHighBoostMaxAttenuation)
                    {
                        MicEQParam.GFQT[PEQ_N].Gain = (float)BassMidHighBoostParameters.MicHighBoostMaxAttenuation;
                    }
                    break;
            }
        }

        /// <summary>
        /// 话筒通滤波器增益
        /// </summary>
        /// <param name="obj"></param>
        private void MicGainValueChanged(object num)
        {
            // Same steps as the music gain handler. Mic point n uses ids 16 + 5n type, 17 + 5n
            // frequency, 18 + 5n gain, 19 + 5n Q and 20 + 5n SValue, still on channel 21, while
            // the cache is AllEQParam[22]. Point 1 sends its gain as id 23.
            if (num == null || !IsChanged) { return; }
            IsChanged = false;

            int PEQ_N = Convert.ToInt32(num.ToString()) - 1;
            MicEQParam.GFQT[PEQ_N].Gain = (float)(Math.Round(MicEQParam.GFQT[PEQ_N].Gain / 0.2d) * 0.2);
            SetMicGainLimit(PEQ_N);
            if (MicEQParam.GFQT[PEQ_N].Gain > 0)
            {
                MicEQParam.GFQT[PEQ_N].HideHeight = 0;
                MicEQParam.GFQT[PEQ_N].TopHideHeight = MicEQParam.GFQT[PEQ_N].Gain / 12 * 35.333333333333336;
            }
            else if (MicEQParam.GFQT[PEQ_N].Gain <= 0)
            {
                MicEQParam.GFQT[PEQ_N].HideHeight = Math.Abs(MicEQParam.GFQT[PEQ_N].Gain) / 24 * 70.666666666666668;
                MicEQParam.GFQT[PEQ_N].TopHideHeight = 0;

            }

            byte ParameterId = (byte)(18 + PEQ_N * 5);
            byte ChannelEnums = 21;
            //更新全局缓存
            GlobalParameter.Instance.AllEQParam[ChannelEnums + 1].GFQT[PEQ_N].Gain = MicEQParam.GFQT[PEQ_N].Gain;
            if (CommunicationFactory.communication.IsOnline)
            {
                // Same encoding as the music gain: 6 dB gives (6 + 24) / 0.2 = 150.
                ushort gain = (ushort)Math.Round((MicEQParam.GFQT[PEQ_N].Gain + 24) / 0.2);
                ushort[] data = new ushort[1];
                data[0] = gain;
                CommunicationFactory.communication.SendCommand(ChannelEnums, ParameterId, data, ReadWriteEnums.WriteCtl);
            }
            IsChanged = true;
        }

        /// <summary>
        /// 话筒通滤波器Q值
        /// </summary>
        /// <param name="obj"></param>
        private void MicQValueChanged(object obj)
        {
            // Types 0 and 1 store QValue and send id 19 + 5n. Other types cap the value at 2,
            // store it as SValue and send id 20 + 5n. For n = 2 that is id 29 or 30.
            if (obj == null || !IsChanged) { return; }
            IsChanged = false;
            int PEQ_N = Convert.ToInt32(obj.ToString()) - 1;
            byte ParameterId;
            byte ChannelEnums = 21;
            if (0 == MicEQParam.GFQT[PEQ_N].PEQ_T || 1 == MicEQParam.GFQT[PEQ_N].PEQ_T)
            {
                //更新全局缓存
                GlobalParameter.Instance.AllEQParam[ChannelEnums + 1].GFQT[PEQ_N].QValue = MicEQParam.GFQT[PEQ_N].QValue;
                ParameterId = (byte)(19 + PEQ_N * 5);
            }
            else
            {
                if (MicEQParam.GFQT[PEQ_N].QValue >= 2)
                {
                    MicEQParam.GFQT[PEQ_N].QValue = 2;
                }
                //更新全局缓存
                GlobalParameter.Instance.AllEQParam[ChannelEnums + 1].GFQT[PEQ_N].SValue = MicEQParam.GFQT[PEQ_N].QValue;
                ParameterId = (byte)(20 + PEQ_N * 5);
            }

            if (CommunicationFactory.communication.IsOnline)
            {
                ushort index = (ushort)GlobalParameter.Instance.FindClosestIndex((double)MicEQParam.GFQT[PEQ_N].QValue, ValuesTab.EQ_QTab);
                ushort[] data = new ushort[1];
                data[0] = index;
                CommunicationFactory.communication.SendCommand(ChannelEnums, ParameterId, data, ReadWriteEnums.WriteCtl);
            }
            IsChanged = true;
        }
        /// <summary>
        /// 话筒通滤波器频率
        /// </summary>
        /// <param name="obj"></param>
        private void MicFreqValueChanged(object obj)
        {
            // Caches the mic frequency in AllEQParam[22] and sends its FreqTable index as id 17 +
            // 5n.
            if (obj == null || !IsChanged) { return; }
            int PEQ_N = Convert.ToInt32(obj.ToString()) - 1;
            byte ParameterId = (byte)(17 + PEQ_N * 5);
            byte ChannelEnums = 21;
            //更新全局缓存
            GlobalParameter.Instance.AllEQParam[ChannelEnums + 1].GFQT[PEQ_N].Freq = MicEQParam.GFQT[PEQ_N].Freq;
            if (CommunicationFactory.communication.IsOnline)
            {
                ushort index = (ushort)GlobalParameter.Instance.FindClosestIndex(MicEQParam.GFQT[PEQ_N].Freq, ValuesTab.FreqTable);
                ushort[] data = new ushort[1];
                data[0] = index;
                CommunicationFactory.communication.SendCommand(ChannelEnums, ParameterId, data, ReadWriteEnums.WriteCtl);
            }
        }


        /// <summary>
        /// 话筒通滤波器类型
        /// </summary>
        /// <param name="obj"></param>
        private void MicPEQ_TChanged(object obj)
        {
            // Caches the type in AllEQParam[22], reloads the Q slider from the slot the new type
            // uses and sends the type as id 16 + 5n; point 0 uses id 16.
            if (obj == null || !IsChanged) { return; }
            int PEQ_N = Convert.ToInt32(obj.ToString()) - 1;
            byte ParameterId = (byte)(16 + PEQ_N * 5);
            byte ChannelEnums = 21;
            GlobalParameter.Instance.AllEQParam[ChannelEnums + 1].GFQT[PEQ_N].PEQ_T = MicEQParam.GFQT[PEQ_N].PEQ_T;
            if (3 == MicEQParam.GFQT[PEQ_N].PEQ_T || 2 == MicEQParam.GFQT[PEQ_N].PEQ_T)
            {
                MicEQParam.GFQT[PEQ_N].QValue = GlobalParameter.Instance.AllEQParam[ChannelEnums + 1].GFQT[PEQ_N].SValue;
            }
            else
            {
                MicEQParam.GFQT[PEQ_N].QValue = GlobalParameter.Instance.AllEQParam[ChannelEnums + 1].GFQT[PEQ_N].QValue;
            }
            if (CommunicationFactory.communication.IsOnline)
            {
                ushort index = (ushort)MicEQParam.GFQT[PEQ_N].PEQ_T;
                ushort[] data = new ushort[1];
                data[0] = index;
                CommunicationFactory.communication.SendCommand(ChannelEnums, ParameterId, data, ReadWriteEnums.WriteCtl);
            }
        }
        #endregion

        /// <summary>
        /// 话筒通道增益MAX衰减
        /// </summary>
        /// <param name="obj"></param>
        private void MicBoostMaxAttenuationChanged(object obj)
        {
            // obj is "Low", "Mid" or "High". The limit is snapped to 0.2 dB, cached, and sent on
            // channel 21 as 120 + limit / 0.2, with ids 38, 40 and 42. The matching mic point is
            // then clamped to the new limit. Example: -6.1 / 0.2 rounds to -30, so -6.0 is stored
            // and 90 is sent.
            if (!IsChanged) { return; }
            string type = obj.ToString();
            byte ParameterId = 0;
            ushort data = 0;

            switch (type)
            {
                case "Low":
                    BassMidHighBoostParameters.MicLowBoostMaxAttenuation = Math.Round(BassMidHighBoostParameters.MicLowBoostMaxAttenuation / 0.2) * 0.2;
                    GlobalParameter.Instance.BassMidHighBoostParameters.MicLowBoostMaxAttenuation = BassMidHighBoostParameters.MicLowBoostMaxAttenuation;

                    ParameterId = 38;
                    data = (ushort)(120 + Math.Round(BassMidHighBoostParameters.MicLowBoostMaxAttenuation / 0.2));

                    // Only the page model's point is re-clamped; the limit has already been sent.
                    SetMicGainLimit(0);
                    break;
                case "Mid":
                    BassMidHighBoostParameters.MicMidBoostMaxAttenuation = Math.Round(BassMidHighBoostParameters.MicMidBoostMaxAttenuation / 0.2) * 0.2;
                    GlobalParameter.Instance.BassMidHighBoostParameters.MicMidBoostMaxAttenuation = BassMidHighBoostParameters.MicMidBoostMaxAttenuation;
                    ParameterId = 40;
                    data = (ushort)(120 + Math.Round(BassMidHighBoostParameters.MicMidBoostMaxAttenuation / 0.2));
                    SetMicGainLimit(1);
                    break;
                case "High":
                    BassMidHighBoostParameters.MicHighBoostMaxAttenuation = Math.Round(BassMidHighBoostParameters.MicHighBoostMaxAttenuation / 0.2) * 0.2;
                    GlobalParameter.Instance.BassMidHighBoostParameters.MicHighBoostMaxAttenuation = BassMidHighBoostParameters.MicHighBoostMaxAttenuation;

                    ParameterId = 42;
                    data = (ushort)(120 + Math.Round(BassMidHighBoostParameters.MicHighBoostMaxAttenuation / 0.2));
                    SetMicGainLimit(2);
                    break;
            }

            if (CommunicationFactory.communication.IsOnline)
            {
                byte ChannelEnums = 21;
                ushort[] datas = new ushort[1];
                datas[0] = data;
                CommunicationFactory.communication.SendCommand(ChannelEnums, ParameterId, datas, ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// 话筒通道增益MAX增益
        /// </summary>
        /// <param name="obj"></param>
        private void MicBoostMaxGainChanged(object obj)
        {
            // Same steps for the mic gain limits, with ids 37, 39 and 41. A 12 dB limit is sent as
            // 120 + 60 = 180.
            if (!IsChanged) { return; }
            string type = obj.ToString();
            byte ParameterId = 0;
            ushort data = 0;

            switch (type)
            {
                case "Low":

                    BassMidHighBoostParameters.MicLowBoostMaxGain = Math.Round(BassMidHighBoostParameters.MicLowBoostMaxGain / 0.2) * 0.2;

                    GlobalParameter.Instance.BassMidHighBoostParameters.MicLowBoostMaxGain = BassMidHighBoostParameters.MicLowBoostMaxGain;


                    ParameterId = 37;
                    data = (ushort)(120 + Math.Round(BassMidHighBoostParameters.MicLowBoostMaxGain / 0.2));

                    SetMicGainLimit(0);
                    break;
                case "Mid":

                    BassMidHighBoostParameters.MicMidBoostMaxGain = Math.Round(BassMidHighBoostParameters.MicMidBoostMaxGain / 0.2) * 0.2;
                    GlobalParameter.Instance.BassMidHighBoostParameters.MicMidBoostMaxGain = BassMidHighBoostParameters.MicMidBoostMaxGain;

                    ParameterId = 39;
                    data = (ushort)(120 + Math.Round(BassMidHighBoostParameters.MicMidBoostMaxGain / 0.2));
                    SetMicGainLimit(1);
                    break;
                case "High":
                    BassMidHighBoostParameters.MicHighBoostMaxGain = Math.Round(BassMidHighBoostParameters.MicHighBoostMaxGain / 0.2) * 0.2;
                    GlobalParameter.Instance.BassMidHighBoostParameters.MicHighBoostMaxGain = BassMidHighBoostParameters.MicHighBoostMaxGain;

                    ParameterId = 41;
                    data = (ushort)(120 + Math.Round(BassMidHighBoostParameters.MicHighBoostMaxGain / 0.2));
                    SetMicGainLimit(2);
                    break;
            }

            if (CommunicationFactory.communication.IsOnline)
            {
                byte ChannelEnums = 21;
                ushort[] datas = new ushort[1];
                datas[0] = data;
                CommunicationFactory.communication.SendCommand(ChannelEnums, ParameterId, datas, ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// 音乐通道增益MAX衰减
        /// </summary>
        /// <param name="obj"></param>
        private void MusicBoostMaxAttenuationChanged(object obj)
        {
            // Music attenuation limits use ids 32, 34 and 36, encoded like the mic limits; music
            // point 0, 1 or 2 is clamped afterwards.
            if (!IsChanged) { return; }
            string type = obj.ToString();
            byte ParameterId = 0;
            ushort data = 0;

            switch (type)
            {
                case "Low":

                    BassMidHighBoostParameters.MusicLowBoostMaxAttenuation = Math.Round(BassMidHighBoostParameters.MusicLowBoostMaxAttenuation / 0.2) * 0.2;

                    GlobalParameter.Instance.BassMidHighBoostParameters.MusicLowBoostMaxAttenuation = BassMidHighBoostParameters.MusicLowBoostMaxAttenuation;

                    ParameterId = 32;
                    data = (ushort)(120 + Math.Round(BassMidHighBoostParameters.MusicLowBoostMaxAttenuation / 0.2));

                    SetMusicGainLimit(0);

                    break;
                case "Mid":
                    BassMidHighBoostParameters.MusicMidBoostMaxAttenuation = Math.Round(BassMidHighBoostParameters.MusicMidBoostMaxAttenuation / 0.2) * 0.2;


                    GlobalParameter.Instance.BassMidHighBoostParameters.MusicMidBoostMaxAttenuation = BassMidHighBoostParameters.MusicMidBoostMaxAttenuation;

                    ParameterId = 34;
                    data = (ushort)(120 + Math.Round(BassMidHighBoostParameters.MusicMidBoostMaxAttenuation / 0.2));

                    SetMusicGainLimit(1);

                    break;
                case "High":
                    BassMidHighBoostParameters.MusicHighBoostMaxAttenuation = Math.Round(BassMidHighBoostParameters.MusicHighBoostMaxAttenuation / 0.2) * 0.2;


                    GlobalParameter.Instance.BassMidHighBoostParameters.MusicHighBoostMaxAttenuation = BassMidHighBoostParameters.MusicHighBoostMaxAttenuation;

                    ParameterId = 36;
                    data = (ushort)(120 + Math.Round(BassMidHighBoostParameters.MusicHighBoostMaxAttenuation / 0.2));

                    SetMusicGainLimit(2);

                    break;
            }

            if (CommunicationFactory.communication.IsOnline)
            {
                byte ChannelEnums = 21;
                ushort[] datas = new ushort[1];
                datas[0] = data;
                CommunicationFactory.communication.SendCommand(ChannelEnums, ParameterId, datas, ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// 音乐通道增益MAX增益
        /// </summary>
        /// <param name="obj"></param>
        private void MusicBoostMaxGainChanged(object obj)
        {
            // Music gain limits use ids 31, 33 and 35. With the mic limits they fill ids 31..42 on
            // channel 21, after the 30 EQ ids. Example: 3 dB is 15 steps and is sent as 135.
            if (!IsChanged) { return; }
            string type = obj.ToString();
            byte ParameterId = 0;
            ushort data = 0;

            switch (type)
            {
                case "Low":
                    BassMidHighBoostParameters.MusicLowBoostMaxGain = Math.Round(BassMidHighBoostParameters.MusicLowBoostMaxGain / 0.2) * 0.2;

                    GlobalParameter.Instance.BassMidHighBoostParameters.MusicLowBoostMaxGain = BassMidHighBoostParameters.MusicLowBoostMaxGain;

                    ParameterId = 31;
                    data = (ushort)(120 + Math.Round(BassMidHighBoostParameters.MusicLowBoostMaxGain / 0.2));

                    SetMusicGainLimit(0);

                    break;
                case "Mid":
                    BassMidHighBoostParameters.MusicMidBoostMaxGain = Math.Round(BassMidHighBoostParameters.MusicMidBoostMaxGain / 0.2) * 0.2;

                    GlobalParameter.Instance.BassMidHighBoostParameters.MusicMidBoostMaxGain = BassMidHighBoostParameters.MusicMidBoostMaxGain;

                    ParameterId = 33;
                    data = (ushort)(120 + Math.Round(BassMidHighBoostParameters.MusicMidBoostMaxGain / 0.2));
                    SetMusicGainLimit(1);
                    break;
                case "High":
                    BassMidHighBoostParameters.MusicHighBoostMaxGain = Math.Round(BassMidHighBoostParameters.MusicHighBoostMaxGain / 0.2) * 0.2;

                    GlobalParameter.Instance.BassMidHighBoostParameters.MusicHighBoostMaxGain = BassMidHighBoostParameters.MusicHighBoostMaxGain;

                    ParameterId = 35;
                    data = (ushort)(120 + Math.Round(BassMidHighBoostParameters.MusicHighBoostMaxGain / 0.2));
                    SetMusicGainLimit(2);
                    break;
            }

            if (CommunicationFactory.communication.IsOnline)
            {
                byte ChannelEnums = 21;
                ushort[] datas = new ushort[1];
                datas[0] = data;
                CommunicationFactory.communication.SendCommand(ChannelEnums, ParameterId, datas, ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// 设置MAX
        /// </summary>
        /// <param name="obj"></param>
        private void MaxVolumeChanged(object obj)
        {
            // A new max pulls both the startup volume and the current volume down to it: max 60
            // turns a startup of 70 and a volume of 65 into 60. The max is then copied into
            // GlobalParameter and sent on channel 25 with id 3 for Mic, 4 for Music and 5 for
            // Effect.
            if (!IsChanged) { return; }
            IsChanged = true;
            string type = obj.ToString();
            byte ParameterId = 0;
            ushort data = 0;

            switch (type)
            {
                case "Music":
                    if (SysVolumeParameters.MusicStartupVolume >= SysVolumeParameters.MusicMaxVolume)
                    {
                        SysVolumeParameters.MusicStartupVolume = SysVolumeParameters.MusicMaxVolume;
                    }
                    if (SysVolumeParameters.MusicVolume >= SysVolumeParameters.MusicMaxVolume)
                    {
                        SysVolumeParameters.MusicVolume = SysVolumeParameters.MusicMaxVolume;
                    }

                    GlobalParameter.Instance.SysVolumeParameters.MusicMaxVolume = SysVolumeParameters.MusicMaxVolume;
                    ParameterId = 4;
                    data = SysVolumeParameters.MusicMaxVolume;
                    break;
                case "Mic":
                    if (SysVolumeParameters.MicrophoneStartupVolume >= SysVolumeParameters.MicrophoneMaxVolume)
                    {
                        SysVolumeParameters.MicrophoneStartupVolume = SysVolumeParameters.MicrophoneMaxVolume;
                    }
                    if (SysVolumeParameters.MicrophoneVolume >= SysVolumeParameters.MicrophoneMaxVolume)
                    {
                        SysVolumeParameters.MicrophoneVolume = SysVolumeParameters.MicrophoneMaxVolume;
                    }
                    GlobalParameter.Instance.SysVolumeParameters.MicrophoneMaxVolume = SysVolumeParameters.MicrophoneMaxVolume;
                    ParameterId = 3;
                    data = SysVolumeParameters.MicrophoneMaxVolume;
                    break;
                case "Effect":
                    if (SysVolumeParameters.SoundEffectStartupVolume >= SysVolumeParameters.SoundEffectMaxVolume)
                    {
                        SysVolumeParameters.SoundEffectStartupVolume = SysVolumeParameters.SoundEffectMaxVolume;
                    }
                    if (SysVolumeParameters.SoundEffectVolume >= SysVolumeParameters.SoundEffectMaxVolume)
                    {
                        SysVolumeParameters.SoundEffectVolume = SysVolumeParameters.SoundEffectMaxVolume;
                    }

                    GlobalParameter.Instance.SysVolumeParameters.SoundEffectMaxVolume = SysVolumeParameters.SoundEffectMaxVolume;

                    ParameterId = 5;
                    data = SysVolumeParameters.SoundEffectMaxVolume;
                    break;
            }
            if (CommunicationFactory.communication.IsOnline)
            {
                byte ChannelEnums = 25;
                ushort[] datas = new ushort[1];
                datas[0] = data;
                CommunicationFactory.communication.SendCommand(ChannelEnums, ParameterId, datas, ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// 设置起始音量
        /// </summary>
        /// <param name="obj"></param>
        private void StartupVolumeChanged(object obj)
        {
            // Startup volume ids on channel 25 are 6 for Mic, 7 for Music and 8 for Effect. A
            // value above the max is set to the max, and the method returns before caching or
            // sending; a value equal to the max is cached and sent. For example, max 80 with
            // startup 85 leaves 80 on the page.
            if (!IsChanged) { return; }
            IsChanged = false;
            string type = obj.ToString();
            byte ParameterId = 0;
            ushort data = 0;

            switch (type)
            {
                case "Music":
                    if (SysVolumeParameters.MusicStartupVolume > SysVolumeParameters.MusicMaxVolume)
                    {
                        SysVolumeParameters.MusicStartupVolume = SysVolumeParameters.MusicMaxVolume;
                        IsChanged = true;
                        return;
                    }
                    GlobalParameter.Instance.SysVolumeParameters.MusicStartupVolume = SysVolumeParameters.MusicStartupVolume;
                    ParameterId = 7;
                    data = SysVolumeParameters.MusicStartupVolume;
                    break;
                case "Mic":
                    if (SysVolumeParameters.MicrophoneStartupVolume > SysVolumeParameters.MicrophoneMaxVolume)
                    {
                        SysVolumeParameters.MicrophoneStartupVolume = SysVolumeParameters.MicrophoneMaxVolume;
                        IsChanged = true;
                        return;
                    }
                    GlobalParameter.Instance.SysVolumeParameters.MicrophoneStartupVolume = SysVolumeParameters.MicrophoneStartupVolume;
                    ParameterId = 6;
                    data = SysVolumeParameters.MicrophoneStartupVolume;
                    break;
                case "Effect":
                    if (SysVolumeParameters.SoundEffectStartupVolume > SysVolumeParameters.SoundEffectMaxVolume)
                    {
                        SysVolumeParameters.SoundEffectStartupVolume = SysVolumeParameters.SoundEffectMaxVolume;
                        IsChanged = true;
                        return;
                    }
                    GlobalParameter.Instance.SysVolumeParameters.SoundEffectStartupVolume = SysVolumeParameters.SoundEffectStartupVolume;
                    ParameterId = 8;
                    data = SysVolumeParameters.SoundEffectStartupVolume;
                    break;
            }
            if (CommunicationFactory.communication.IsOnline)
            {
                byte ChannelEnums = 25;
                ushort[] datas = new ushort[1];
                datas[0] = data;
                CommunicationFactory.communication.SendCommand(ChannelEnums, ParameterId, datas, ReadWriteEnums.WriteCtl);
            }
            IsChanged = true;
        }

        /// <summary>
        /// Runs after the switch has changed ModeVolumeIndependent. At 0, the startup volumes are
        /// set to the current global volumes before the value is sent on VolumeSettings id 9 and
        /// cached. Unlike most handlers it does not check IsChanged.
        /// </summary>
        private void ModeVolumeIndependentChanged()
        {
            if (SysVolumeParameters.ModeVolumeIndependent == 0)
            {
                SysVolumeParameters.MicrophoneStartupVolume = GlobalParameter.Instance.SysVolumeParameters.MicrophoneVolume;
                SysVolumeParameters.MusicStartupVolume = GlobalParameter.Instance.SysVolumeParameters.MusicVolume;
                SysVolumeParameters.SoundEffectStartupVolume = GlobalParameter.Instance.SysVolumeParameters.SoundEffectVolume;
                ModeVolumeIndependentStr = NLogConfig.Lang == 0 ? "关" : "OFF";
            }
            else
            {
                ModeVolumeIndependentStr = NLogConfig.Lang == 0 ? "开" : "ON";
            }

            if (CommunicationFactory.communication.IsOnline)
            {
                byte ParameterId = 9;
                ushort[] datas = new ushort[1];
                datas[0] = SysVolumeParameters.ModeVolumeIndependent;
                CommunicationFactory.communication.SendCommand(AudioChannels.VolumeSettings, ParameterId, datas, ReadWriteEnums.WriteCtl);
            }
            GlobalParameter.Instance.SysVolumeParameters.ModeVolumeIndependent = SysVolumeParameters.ModeVolumeIndependent;
        }

        /// <summary>
        /// Copies type, frequency, gain, Q and SValue of the first 15 points of AllEQParam[0] onto
        /// AllEQParam[1]. Only the global cache changes; nothing is sent.
        /// </summary>
        private void UpdataMusicData()
        {
            for (byte ID = 0; ID < 15; ID++)
            {
                //更新全局缓存
                GlobalParameter.Instance.AllEQParam[1].GFQT[ID].QValue = GlobalParameter.Instance.AllEQParam[0].GFQT[ID].QValue;

                //更新全局缓存
                GlobalParameter.Instance.AllEQParam[1].GFQT[ID].SValue = GlobalParameter.Instance.AllEQParam[0].GFQT[ID].SValue;

                //更新全局缓存
                GlobalParameter.Instance.AllEQParam[1].GFQT[ID].Gain = GlobalParameter.Instance.AllEQParam[0].GFQT[ID].Gain;

                //更新全局缓存
                GlobalParameter.Instance.AllEQParam[1].GFQT[ID].PEQ_T = GlobalParameter.Instance.AllEQParam[0].GFQT[ID].PEQ_T;

                //更新全局缓存
                GlobalParameter.Instance.AllEQParam[1].GFQT[ID].Freq = GlobalParameter.Instance.AllEQParam[0].GFQT[ID].Freq;
            }

        }
        /// <summary>
        /// Copies the first 10 points, the cut filters and ByBass of AllEQParam[8] onto [10] and of
        /// [9] onto [11]. It runs CopyPropertiesIgnoringAttribute on OutPutParameters 0 with 2 and
        /// 1 with 3.
        /// </summary>
        private void UpdataMainOutputData()
        {
            for (byte ID = 0; ID < 10; ID++)
            {
                //更新全局缓存
                GlobalParameter.Instance.AllEQParam[10].GFQT[ID].QValue = GlobalParameter.Instance.AllEQParam[8].GFQT[ID].QValue;

                //更新全局缓存
                GlobalParameter.Instance.AllEQParam[10].GFQT[ID].SValue = GlobalParameter.Instance.AllEQParam[8].GFQT[ID].SValue;

                //更新全局缓存
                GlobalParameter.Instance.AllEQParam[10].GFQT[ID].Gain = GlobalParameter.Instance.AllEQParam[8].GFQT[ID].Gain;

                //更新全局缓存
                GlobalParameter.Instance.AllEQParam[10].GFQT[ID].PEQ_T = GlobalParameter.Instance.AllEQParam[8].GFQT[ID].PEQ_T;

                //更新全局缓存
                GlobalParameter.Instance.AllEQParam[10].GFQT[ID].Freq = GlobalParameter.Instance.AllEQParam[8].GFQT[ID].Freq;

                //更新全局缓存
                GlobalParameter.Instance.AllEQParam[11].GFQT[ID].QValue = GlobalParameter.Instance.AllEQParam[9].GFQT[ID].QValue;

                //更新全局缓存
                GlobalParameter.Instance.AllEQParam[11].GFQT[ID].SValue = GlobalParameter.Instance.AllEQParam[9].GFQT[ID].SValue;

                //更新全局缓存
                GlobalParameter.Instance.AllEQParam[11].GFQT[ID].Gain = GlobalParameter.Instance.AllEQParam[9].GFQT[ID].Gain;

                //更新全局缓存
                GlobalParameter.Instance.AllEQParam[11].GFQT[ID].PEQ_T = GlobalParameter.Instance.AllEQParam[9].GFQT[ID].PEQ_T;

                //更新全局缓存
                GlobalParameter.Instance.AllEQParam[11].GFQT[ID].Freq = GlobalParameter.Instance.AllEQParam[9].GFQT[ID].Freq;
            }
            GlobalParameter.Instance.AllEQParam[10].H_VAL = GlobalParameter.Instance.AllEQParam[8].H_VAL;
            GlobalParameter.Instance.AllEQParam[10].HType = GlobalParameter.Instance.AllEQParam[8].HType;
            GlobalParameter.Instance.AllEQParam[10].L_VAL = GlobalParameter.Instance.AllEQParam[8].L_VAL;
            GlobalParameter.Instance.AllEQParam[10].LType = GlobalParameter.Instance.AllEQParam[8].LType;
            GlobalParameter.Instance.AllEQParam[10].ByBass = GlobalParameter.Instance.AllEQParam[8].ByBass;

            GlobalParameter.Instance.CopyPropertiesIgnoringAttribute(GlobalParameter.Instance.OutPutParameters[0], GlobalParameter.Instance.OutPutParameters[2]);

            GlobalParameter.Instance.AllEQParam[11].H_VAL = GlobalParameter.Instance.AllEQParam[9].H_VAL;
            GlobalParameter.Instance.AllEQParam[11].HType = GlobalParameter.Instance.AllEQParam[9].HType;
            GlobalParameter.Instance.AllEQParam[11].L_VAL = GlobalParameter.Instance.AllEQParam[9].L_VAL;
            GlobalParameter.Instance.AllEQParam[11].LType = GlobalParameter.Instance.AllEQParam[9].LType;
            GlobalParameter.Instance.AllEQParam[11].ByBass = GlobalParameter.Instance.AllEQParam[9].ByBass;
            GlobalParameter.Instance.CopyPropertiesIgnoringAttribute(GlobalParameter.Instance.OutPutParameters[1], GlobalParameter.Instance.OutPutParameters[3]);
        }
        /// <summary>
        /// Same copy for AllEQParam 12 onto 14 and 13 onto 15, with OutPutParameters 4 with 6 and 5
        /// with 7.
        /// </summary>
        private void UpdataSurroundOutputData()
        {
            for (byte ID = 0; ID < 10; ID++)
            {
                //更新全局缓存
                GlobalParameter.Instance.AllEQParam[14].GFQT[ID].QValue = GlobalParameter.Instance.AllEQParam[12].GFQT[ID].QValue;

                //更新全局缓存
                GlobalParameter.Instance.AllEQParam[14].GFQT[ID].SValue = GlobalParameter.Instance.AllEQParam[12].GFQT[ID].SValue;

                //更新全局缓存
                GlobalParameter.Instance.AllEQParam[14].GFQT[ID].Gain = GlobalParameter.Instance.AllEQParam[12].GFQT[ID].Gain;

                //更新全局缓存
                GlobalParameter.Instance.AllEQParam[14].GFQT[ID].PEQ_T = GlobalParameter.Instance.AllEQParam[12].GFQT[ID].PEQ_T;

                //更新全局缓存
                GlobalParameter.Instance.AllEQParam[14].GFQT[ID].Freq = GlobalParameter.Instance.AllEQParam[12].GFQT[ID].Freq;

                //更新全局缓存
                GlobalParameter.Instance.AllEQParam[15].GFQT[ID].QValue = GlobalParameter.Instance.AllEQParam[13].GFQT[ID].QValue;

                //更新全局缓存
                GlobalParameter.Instance.AllEQParam[15].GFQT[ID].SValue = GlobalParameter.Instance.AllEQParam[13].GFQT[ID].SValue;

                //更新全局缓存
                GlobalParameter.Instance.AllEQParam[15].GFQT[ID].Gain = GlobalParameter.Instance.AllEQParam[13].GFQT[ID].Gain;

                //更新全局缓存
                GlobalParameter.Instance.AllEQParam[15].GFQT[ID].PEQ_T = GlobalParameter.Instance.AllEQParam[13].GFQT[ID].PEQ_T;

                //更新全局缓存
                GlobalParameter.Instance.AllEQParam[15].GFQT[ID].Freq = GlobalParameter.Instance.AllEQParam[13].GFQT[ID].Freq;
            }
            GlobalParameter.Instance.AllEQParam[14].H_VAL = GlobalParameter.Instance.AllEQParam[12].H_VAL;
            GlobalParameter.Instance.AllEQParam[14].HType = GlobalParameter.Instance.AllEQParam[12].HType;
            GlobalParameter.Instance.AllEQParam[14].L_VAL = GlobalParameter.Instance.AllEQParam[12].L_VAL;
            GlobalParameter.Instance.AllEQParam[14].LType = GlobalParameter.Instance.AllEQParam[12].LType;
            GlobalParameter.Instance.AllEQParam[14].ByBass = GlobalParameter.Instance.AllEQParam[12].ByBass;

            GlobalParameter.Instance.CopyPropertiesIgnoringAttribute(GlobalParameter.Instance.OutPutParameters[4], GlobalParameter.Instance.OutPutParameters[6]);


            GlobalParameter.Instance.AllEQParam[15].H_VAL = GlobalParameter.Instance.AllEQParam[13].H_VAL;
            GlobalParameter.Instance.AllEQParam[15].HType = GlobalParameter.Instance.AllEQParam[13].HType;
            GlobalParameter.Instance.AllEQParam[15].L_VAL = GlobalParameter.Instance.AllEQParam[13].L_VAL;
            GlobalParameter.Instance.AllEQParam[15].LType = GlobalParameter.Instance.AllEQParam[13].LType;
            GlobalParameter.Instance.AllEQParam[15].ByBass = GlobalParameter.Instance.AllEQParam[13].ByBass;

            GlobalParameter.Instance.CopyPropertiesIgnoringAttribute(GlobalParameter.Instance.OutPutParameters[5], GlobalParameter.Instance.OutPutParameters[7]);

        }
        /// <summary>
        /// Runs after the switch has changed LRIndependent. Turning it off zeroes the three stereo
        /// sync flags and copies each paired EQ set, so both sides start out equal. The device
        /// receives the inverse value: 0 when independent, 1 when not.
        /// </summary>
        private void LRIndependentChanged()
        {

            if (!LRIndependent)
            {
                GlobalParameter.Instance.MusicParameters.MusicStereoSync = 0;
                GlobalParameter.Instance.MusicParameters.MainOutputStereoSync = 0;
                GlobalParameter.Instance.MusicParameters.SurroundSoundStereoSync = 0;
                LRIndependentStr = NLogConfig.Lang == 0 ? "关" : "OFF";
                UpdataMusicData();
                UpdataMainOutputData();
                UpdataSurroundOutputData();
            }
            else
            {
                LRIndependentStr = NLogConfig.Lang == 0 ? "开" : "ON";
            }
            GlobalParameter.Instance.LRIndependent = LRIndependent;

            if (CommunicationFactory.communication.IsOnline)
            {
                ushort[] datas = new ushort[1];
                datas[0] = (ushort)(LRIndependent ? 0 : 1);
                CommunicationFactory.communication.SendCommand(AudioChannels.DeviceSettings, SystemEnums.IsShowSync, datas, ReadWriteEnums.WriteCtl);
            }

        }
        #endregion

        #region 保存模式
        /// <summary>
        /// Sends the typed name for ModeIndex, then resets ModeIndex from beforeIndex and makes it
        /// the current user mode. IsChanged is false during this, so ModeComboxChanged does not
        /// overwrite ModeName. With an empty name or no selected mode nothing is saved.
        /// </summary>
        private void SaveMode()
        {
            if (string.IsNullOrEmpty(ModeName) || -1 == ModeIndex) return;
            IsChanged = false;
            SendMode(ModeName, ModeIndex);

            //避免手动切换 发送2次命令
            ModeIndex = beforeIndex;
            GlobalParameter.Instance.CurrentUserMode = ModeIndex;
            IsChanged = true;
            var title = NLogConfig.Lang == 0 ? "模式保存成功" : "The mode has been saved successfully";
            var text = NLogConfig.Lang == 0 ? "成功！" : "success";
            MaterialMessageBox.Show(title, text);
        }

        /// <summary>
        /// Sets the combobox entry to "n-name" with the full name and stores at most 20 characters
        /// in GlobalParameter. Online, it sends 22 ushorts: the mode index, 0, then 20 name bytes.
        /// Example: "Party" for mode 2 gives 2, 0, five UTF-8 bytes and fifteen 0x20 spaces.
        /// </summary>
        private void SendMode(string ModeName, int ModeIndex)
        {
            if (!string.IsNullOrEmpty(ModeName))
            {
                beforeIndex = ModeIndex;
                ModeItemSource[beforeIndex] = (ModeIndex + 1) + "-" + ModeName;
                // The stored copy is cut at 20 characters; the sent copy below is cut at 20 bytes.
                string mode = ModeName.Length > 20 ? ModeName.Substring(0, 20) : ModeName;
                GlobalParameter.Instance.ModeItemSource[ModeIndex] = mode;
                if (CommunicationFactory.communication.IsOnline)
                {
                    ushort[] data = new ushort[22];
                    data[0] = (byte)ModeIndex;
                    data[1] = 0;
                    // NUL characters become spaces before encoding.
                    byte[] bytes = Encoding.UTF8.GetBytes(ModeName.Replace('\0', ' '));
                    //不足20位后面补上空格
                    int count = bytes.Length >= 20 ? 20 : bytes.Length;
                    for (int i = 0; i < count; i++)
                    {
                        data[i + 2] = bytes[i];
                    }
                    for (int i = count; i < 20; i++)
                    {
                        data[i + 2] = 0x20;
                    }
                    // Channel 30 is the same first argument that InitialMode and the password
                    // command use; here the second argument is 1.
                    byte ModuleEnums = 1;
                    byte ParameterId = 30;
                    CommunicationFactory.communication.SendCommand(ParameterId, ModuleEnums, data, ReadWriteEnums.WriteCtl);

                }
            }
        }
        #endregion


        #region 加载模式91
        /// <summary>
        /// Asks the device to load user mode ModeIndex and send its data back. Buffers for channels
        /// 0..25 are cleared first, so the reply fills them from empty. IsLoadMode makes the
        /// LoadFinishEvent handler refresh the page when the load ends. Offline, only
        /// CurrentUserMode is set; with no mode selected nothing happens.
        /// </summary>
        private void LoadMode()
        {
            if (-1 == ModeIndex) return;
            // Reads the backing field, which holds the same value as ModeIndex.
            GlobalParameter.Instance.CurrentUserMode = modeIndex;
            if (CommunicationFactory.communication.IsOnline)
            {
                Aggregator.GetEvent<LoadingEvent>().Publish(true);
                GlobalParameter.Instance.IsLoadMode = true;

                for (int i = 0; i <= 25; i++)
                {
                    GlobalParameter.Instance.ChannelData[(AudioChannels)(byte)i].Clear();
                }
                ushort[] data = new ushort[1];
                data[0] = (ushort)ModeIndex;
                CommunicationFactory.communication.SendCommand(AudioChannels.DeviceSettings, SystemEnums.LoadDeviceMode, data, ReadWriteEnums.WriteCtl);

                // Read request with both words 0; CreateDownLoadPacket uses the same form with 25
                // as the first word.
                ushort[] info = new ushort[2];
                info[0] = 0;
                info[1] = 0;
                CommunicationFactory.communication.SendCommand(AudioChannels.DeviceSettings, SystemEnums.LoadDeviceDataToPC, info, ReadWriteEnums.ReadCtl);
            }

        }
        #endregion

        #region 保存数据到PC
        /// <summary>
        /// Deletes the files of all selected rows after one confirmation, removing each row and
        /// renumbering the rest 1..n as it goes. The first failure shows an error, is logged and
        /// stops the remaining deletions. The success message appears only when the loop completes.
        /// </summary>
        private void Delete()
        {
            if (!DataGridItemSource.Any<FileModel>(t => t.IsSelected))
            {
                var msg = NLogConfig.Lang == 0 ? "请先选中需要加载的数据！！！" : "Please select the data to be loaded first!";
                var errorTitle = NLogConfig.Lang == 0 ? "错误！！！" : "Error";
                MaterialMessageBox.ShowError(msg, errorTitle);
                return;
            }
            //获取所有已经选中的文件名
            List<FileModel> SelectedItems = DataGridItemSource.Where<FileModel>(t => t.IsSelected).ToList();
            List<string> FileNames = SelectedItems.Select(item => item.FileName).ToList();
            var msg1 = NLogConfig.Lang == 0 ? "是否删除" + string.Join(",", FileNames) + "数据?" : "Are you sure you want to delete the data for " + string.Join(",", FileNames) + "?";
            var title = NLogConfig.Lang == 0 ? "提示！" : "Info";
            if (MaterialMessageBox.ShowWithCancel(msg1, title) == System.Windows.MessageBoxResult.OK)
            {
                //循环删除数据
                foreach (FileModel item in SelectedItems)
                {
                    try
                    {
                        //获取完整路径
                        string directoryPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Mode");
                        string fullPath = Path.Combine(directoryPath, item.FileName + ".h1dat");

                        // A row whose file does not exist stays in the grid.
                        if (File.Exists(fullPath))
                        {
                            // 删除文件
                            File.Delete(fullPath);
                            // Rows removed here are later skipped by OnDeleted's existence check.
                            DataGridItemSource.Remove(item);
                            //移除选定数据后需要重新排序
                            for (int i = 0; i < DataGridItemSource.Count; i++)
                            {
                                DataGridItemSource[i].FileNum = i + 1;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        var msg = NLogConfig.Lang == 0 ? "删除数据失败！！！" : "Fail To Delete Data !";
                        title = NLogConfig.Lang == 0 ? "失败" : "Error";
                        MaterialMessageBox.Show(msg, title);
                        var logger = App.logger;
                        logger.Error(ex, "删除数据失败");
                        return;
                    }
                }
                msg1 = NLogConfig.Lang == 0 ? "删除数据成功！！！" : "Data deletion successful!";
                title = NLogConfig.Lang == 0 ? "成功" : "success";
                MaterialMessageBox.Show(msg1, title);
            }



        }

        /// <summary>
        /// Saves the current GlobalParameter data through SaveDataToJson under FileSaveName, after
        /// confirming overwrite when a row already has that name. An empty name does nothing. Any
        /// exception from the save is reported as an invalid name and logged.
        /// </summary>
        private void SaveDataToPC()
        {
            if (!string.IsNullOrEmpty(FileSaveName))
            {
                if (DataGridItemSource.Any<FileModel>(t => t.FileName == FileSaveName))
                {
                    var msg = NLogConfig.Lang == 0 ? "当前存在相同名称，是否覆盖当前数据？" : "Current data with the same name exists. Do you want to overwrite the current data?";
                    var title = NLogConfig.Lang == 0 ? "警告！！！" : "Warning";
                    if (MaterialMessageBox.ShowWithCancel(msg, title) != System.Windows.MessageBoxResult.OK)
                    {
                        return;
                    }
                }
                //命名不合法产生异常
                try
                {
                    GlobalParameter.Instance.SaveDataToJson(FileSaveName);
                }
                catch (Exception ex)
                {
                    var msg = NLogConfig.Lang == 0 ? "命名错误，请输入一个正确的名称！" : "Please enter a correct name.";
                    var title = NLogConfig.Lang == 0 ? "错误" : "Error";
                    MaterialMessageBox.ShowError(msg, title);
                    var logger = App.logger;
                    logger.Error("命名错误", ex);
                    return;
                }

                var msg1 = NLogConfig.Lang == 0 ? "成功保存数据到PC！" : "Data saved successfully to your PC!";
                var title1 = NLogConfig.Lang == 0 ? "成功" : "success";
                MaterialMessageBox.Show(msg1, title1);
            }
        }
        #endregion

        #region 上传数据到PC

        /// <summary>
        /// Starts sending the selected files to the device. It checks the connection, a count of
        /// 1..16 and the user's confirmation, resets the load counters, sets IsLoadPC, opens the
        /// progress view and sends the first file. The LoadFinishEvent handler sends the rest.
        /// Because the method is async void, exceptions are caught here.
        /// </summary>
        async void UpLoadDataFromPC()
        {


            if (!CommunicationFactory.communication.IsOnline)
            {
                var msg = NLogConfig.Lang == 0 ? "请先连接到设备！" : "Please connect to the device first!";
                var title = NLogConfig.Lang == 0 ? "错误！！！" : "Error";
                MaterialMessageBox.ShowError(msg, title);
                return;
            }
            //发送命令
            LoadPcLists = DataGridItemSource.Where<FileModel>(t => t.IsSelected).ToList();

            //判断是否已经选中16个
            if (LoadPcLists.Count > 16)
            {
                var msg = NLogConfig.Lang == 0 ? "选择数量超出范围，最大只支持16个！！！" : "The number of selected items is out of range. A maximum of 16 items are supported!";
                var title = NLogConfig.Lang == 0 ? "错误！！！" : "Error";
                MaterialMessageBox.ShowError(msg, title);
                return;
            }
            //获取所有已经选中的文件名
            List<String> FileNames = LoadPcLists.Select(item => item.FileName).ToList();
            //确定有选中项才弹出弹框
            if (LoadPcLists.Count == 0)
            {
                var msg = NLogConfig.Lang == 0 ? "请先选中需要加载的数据！" : "Please select the data you want to load first!";
                var title = NLogConfig.Lang == 0 ? "错误！！！" : "Error";
                MaterialMessageBox.ShowError(msg, title);
                return;
            }
            //弹出确认框
            var msg1 = NLogConfig.Lang == 0 ? "是否加载" + string.Join(",", FileNames) + "数据?" : "Are you sure you want to Load  " + string.Join(",", FileNames) + "?";
            var title1 = NLogConfig.Lang == 0 ? "提示！" : "Info";
            if (MaterialMessageBox.ShowWithCancel(msg1, title1) == System.Windows.MessageBoxResult.OK)
            {
                try
                {
                    //加载进度复位
                    GlobalParameter.Instance.PcDownLoadProgres = 0;
                    //需要加载的文件个数
                    GlobalParameter.Instance.LoadPCNum = LoadPcLists.Count();
                    //标记开始加载数量
                    GlobalParameter.Instance.IsLoadPC = true;
                    //标记当前第几个
                    GlobalParameter.Instance.CurrentLoadPcNumber = 0;
                    // IsShow true opens the progress view that the completion branch of the
                    // LoadFinishEvent handler closes.
                    Aggregator.GetEvent<UpdataDeviceEvent>().Publish(new PCLoadMode() { IsShow = true });
                    await UpAlldataFromPC();
                }
                catch (Exception ex)
                {
                    // On failure the load ends with its queue emptied, the progress view closes
                    // with an error message and the exception is logged.
                    IsChanged = true;
                    GlobalParameter.Instance.IsLoadPC = false;
                    LoadPcLists.Clear();
                    var msg = NLogConfig.Lang == 0 ? "加载PC数据失败" : "Failed to load PC data.";
                    Aggregator.GetEvent<UpdataDeviceEvent>().Publish(new PCLoadMode() { IsShow = false, Message = msg });
                    var logger = App.logger;
                    logger.Error(ex, "加载PC数据失败");
                }

            }
        }

        /// <summary>
        /// Sends the next queued file and returns 0, or returns -1 when the queue is empty. The
        /// branch depends on how many grid rows are selected right now. One row loads into the
        /// device's current mode. Several rows switch the device to each row's FileMode first, then
        /// rename that mode.
        /// </summary>
        public async Task<int> UpAlldataFromPC()
        {
            if (LoadPcLists.Count == 0)
            {
                return -1;
            }
            //当前加载的是第几个
            GlobalParameter.Instance.CurrentLoadPcNumber++;
            //判断是否选中多个文件
            if (DataGridItemSource.Count(t => t.IsSelected) <= 1)
            {
                // In single mode the queue holds just one row.
                FileModel model = LoadPcLists.First<FileModel>();
                LoadPcLists.Remove(model);
                //不是多选模式
                string directoryPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Mode");
                string fullPath = Path.Combine(directoryPath, model.FileName + ".h1dat");
                // The file is loaded into GlobalParameter before CreateDownLoadPacket sends the
                // channel buffers.
                GlobalParameter.Instance.LoadDataFromJson(fullPath);
                CreateDownLoadPacket();
            }
            else
            {
                //多选模式 每次发送一个模式
                FileModel model = LoadPcLists.First<FileModel>();
                LoadPcLists.Remove(model);
                ushort[] data = new ushort[1];
                data[0] = (ushort)model.FileMode;
                // FileMode is the selection position 0..15 set by SelectionChanged.
                GlobalParameter.Instance.CurrentUserMode = model.FileMode;
                CommunicationFactory.communication.SendCommand(AudioChannels.DeviceSettings, SystemEnums.LoadDeviceMode, data, ReadWriteEnums.WriteCtl);
                // 500 ms pass between the mode switch and the data sent for that mode.
                await Task.Delay(500);
                string directoryPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Mode");
                string fullPath = Path.Combine(directoryPath, model.FileName + ".h1dat");
                GlobalParameter.Instance.LoadDataFromJson(fullPath);
                CreateDownLoadPacket();
                int LoadModeNameEnable = 0;
                List<string> LoadModeNameList = new List<string>();
                // LoadModeNameEnable 1 takes the name for slot data[0] from UserConfig.ini;
                // otherwise the mode keeps its stored name. Either way SendMode sends it, which
                // also updates beforeIndex.
                GetLoadUserConfig(ref LoadModeNameEnable, LoadModeNameList);
                //发送模式名称
                if (1 == LoadModeNameEnable)
                {
                    SendMode(LoadModeNameList[data[0]], data[0]);
                }
                else
                {
                    SendMode(GlobalParameter.Instance.ModeItemSource[data[0]], data[0]);
                }
            }
            return 0;
        }
        /// <summary>
        /// Reads the [Load] section of UserConfig.ini beside the executable. It gets
        /// LoadModeNameEnable (default 0) and ModeName1..ModeName16, which default to
        /// UserMode01..UserMode16, into the sixteen-entry list.
        /// </summary>
        private void GetLoadUserConfig(ref int LoadModeNameEnable, List<string> LoadModeNameList)
        {
            NLogConfig.ReadUserConfig();
            IniFile iniFile = new IniFile(AppDomain.CurrentDomain.BaseDirectory + "UserConfig.ini");
            LoadModeNameEnable = iniFile.GetInt("Load", "LoadModeNameEnable", 0);
            for (int i = 0; i < 16; i++)
            {
                LoadModeNameList.Add(iniFile.GetString("Load", $"ModeName{i + 1}", "UserMode" + (i + 1).ToString("D2")));
            }
        }

        /// <summary>
        /// 创建下载包
        /// </summary>
        private void CreateDownLoadPacket()
        {
            // Sends channel buffers 0..25 in order, each with its chunk count: 4 for channel 0, 1
            // for channels 22..25. The count only matters over TCP, where it caps the number of
            // 50-byte pieces, so 4 allows 200 bytes.
            SendMessage(GlobalParameter.Instance.ChannelData[AudioChannels.MusicLeft], 4, AudioChannels.MusicLeft);
            SendMessage(GlobalParameter.Instance.ChannelData[AudioChannels.MusicRight], 3, AudioChannels.MusicRight);
            SendMessage(GlobalParameter.Instance.ChannelData[AudioChannels.DynamicEqualizer], 2, AudioChannels.DynamicEqualizer);
            SendMessage(GlobalParameter.Instance.ChannelData[AudioChannels.MIC1], 5, AudioChannels.MIC1);
            SendMessage(GlobalParameter.Instance.ChannelData[AudioChannels.MIC2], 5, AudioChannels.MIC2);
            SendMessage(GlobalParameter.Instance.ChannelData[AudioChannels.ECHOA], 2, AudioChannels.ECHOA);
            SendMessage(GlobalParameter.Instance.ChannelData[AudioChannels.ECHOB], 2, AudioChannels.ECHOB);
            SendMessage(GlobalParameter.Instance.ChannelData[AudioChannels.REVERB], 2, AudioChannels.REVERB);
            SendMessage(GlobalParameter.Instance.ChannelData[AudioChannels.MainOutputLeftKaraoke], 3, AudioChannels.MainOutputLeftKaraoke);
            SendMessage(GlobalParameter.Instance.ChannelData[AudioChannels.MainOutputLeftDance], 3, AudioChannels.MainOutputLeftDance);
            SendMessage(GlobalParameter.Instance.ChannelData[AudioChannels.MainOutputRightKaraoke], 3, AudioChannels.MainOutputRightKaraoke);
            SendMessage(GlobalParameter.Instance.ChannelData[AudioChannels.MainOutputRightDance], 3, AudioChannels.MainOutputRightDance);
            SendMessage(GlobalParameter.Instance.ChannelData[AudioChannels.SurroundLeftKaraoke], 3, AudioChannels.SurroundLeftKaraoke);
            SendMessage(GlobalParameter.Instance.ChannelData[AudioChannels.SurroundLeftDance], 3, AudioChannels.SurroundLeftDance);
            SendMessage(GlobalParameter.Instance.ChannelData[AudioChannels.SurroundRightKaraoke], 3, AudioChannels.SurroundRightKaraoke);
            SendMessage(GlobalParameter.Instance.ChannelData[AudioChannels.SurroundRightDance], 3, AudioChannels.SurroundRightDance);
            SendMessage(GlobalParameter.Instance.ChannelData[AudioChannels.CenterKaraoke], 3, AudioChannels.CenterKaraoke);
            SendMessage(GlobalParameter.Instance.ChannelData[AudioChannels.CenterDance], 3, AudioChannels.CenterDance);
            SendMessage(GlobalParameter.Instance.ChannelData[AudioChannels.SubwooferKaraoke], 3, AudioChannels.SubwooferKaraoke);
            SendMessage(GlobalParameter.Instance.ChannelData[AudioChannels.SubwooferDance], 3, AudioChannels.SubwooferDance);
            SendMessage(GlobalParameter.Instance.ChannelData[AudioChannels.RecordingScoring], 2, AudioChannels.RecordingScoring);
            SendMessage(GlobalParameter.Instance.ChannelData[AudioChannels.LowMidHighBoost], 2, AudioChannels.LowMidHighBoost);
            SendMessage(GlobalParameter.Instance.ChannelData[AudioChannels.MusicHidden], 1, AudioChannels.MusicHidden);
            SendMessage(GlobalParameter.Instance.ChannelData[AudioChannels.MICAHidden], 1, AudioChannels.MICAHidden);
            SendMessage(GlobalParameter.Instance.ChannelData[AudioChannels.MICBHidden], 1, AudioChannels.MICBHidden);
            SendMessage(GlobalParameter.Instance.ChannelData[AudioChannels.VolumeSettings], 1, AudioChannels.VolumeSettings);
            // Buffer 25 is cleared just before it is requested back with a read whose first word
            // is 25.
            GlobalParameter.Instance.ChannelData[AudioChannels.VolumeSettings].Clear();
            ushort[] data1 = new ushort[2];
            data1[0] = 25;
            data1[1] = 0;
            CommunicationFactory.communication.SendCommand(AudioChannels.DeviceSettings, SystemEnums.LoadDeviceDataToPC, data1, ReadWriteEnums.ReadCtl);
        }

        /// <summary>
        /// 发送下载包
        /// </summary>
        /// <param name="bytes"></param>
        /// <param name="pieceCount"></param>
        /// <param name="moduleEnums"></param>
        private void SendMessage(List<byte> bytes, int pieceCount, AudioChannels moduleEnums)
        {
            // Each byte of the buffer travels as one ushort, after two header words: the channel
            // number and an offset.
            ushort[] payLoad;
            int i;
            // Non-TCP links get the whole buffer in one command at offset 0.
            if (CommunicationFactory.communication.Type != ConnectionType.TCP)
            {
                payLoad = new ushort[bytes.Count + 2];
                payLoad[0] = (byte)moduleEnums;
                payLoad[1] = 0;
                for (i = 0; i < bytes.Count; i++)
                {
                    payLoad[2 + i] = bytes[i];
                }
                CommunicationFactory.communication.SendCommand(AudioChannels.DeviceSettings, SystemEnums.DownPCDataToDevice, payLoad, ReadWriteEnums.WriteCtl);
            }
            else
            {
                // TCP sends up to pieceCount pieces of 50 bytes, with the offset word set to the
                // byte offset / 2. For 120 bytes and pieceCount 3: bytes 0..49 at offset 0, 50..99
                // at offset 25, 100..119 at offset 50. One call sends at most pieceCount * 50 bytes.
                int pieceSize = 50;
                for (int j = 0; j < pieceCount; j++)
                {
                    int offset = j * pieceSize;
                    int remaining = bytes.Count - offset;
                    // A full piece is sent when 50 or more bytes remain, a shorter last piece when
                    // 1..49 remain, and nothing when none remain.
                    if (remaining >= pieceSize)
                    {
                        payLoad = new ushort[pieceSize + 2];
                        payLoad[0] = (byte)moduleEnums;
                        payLoad[1] = (ushort)(offset / 2);
                        for (i = 0; i < pieceSize; i++)
                        {
                            payLoad[2 + i] = bytes[offset + i];
                        }
                        CommunicationFactory.communication.SendCommand(AudioChannels.DeviceSettings, SystemEnums.DownPCDataToDevice, payLoad, ReadWriteEnums.WriteCtl);
                    }
                    else if (remaining > 0)
                    {
                        payLoad = new ushort[remaining + 2];
                        payLoad[0] = (byte)moduleEnums;
                        payLoad[1] = (ushort)(offset / 2);
                        for (i = 0; i < remaining; i++)
                        {
                            payLoad[2 + i] = bytes[offset + i];
                        }
                        CommunicationFactory.communication.SendCommand(AudioChannels.DeviceSettings, SystemEnums.DownPCDataToDevice, payLoad, ReadWriteEnums.WriteCtl);
                    }
                }
            }
        }
        #endregion


        #region 改变密码
        /// <summary>
        /// 改变密码
        /// </summary>
        private void ChangePanelLockPassWord()
        {
            // Checks that the new password is non-empty and at least 4 characters, then caches it.
            // Online, it sends the password on channel 30, id 5, as one ushort per UTF-16
            // character ("1234" becomes 49, 50, 51, 52), disables the entry and confirms. Both
            // fields are cleared whether or not anything was sent.
            if (string.IsNullOrEmpty(PanelLockNewPassWord))
            {
                var msg = NLogConfig.Lang == 0 ? "密码不能为空" : "The password cannot be empty.";
                var title = NLogConfig.Lang == 0 ? "错误！！！" : "Error";
                MaterialMessageBox.ShowError(msg, title);
                return;
            }
            if (PanelLockNewPassWord.Length < 4)
            {
                var msg = NLogConfig.Lang == 0 ? "请输入正确的密码长度！" : "Please enter a valid password length!";
                var title = NLogConfig.Lang == 0 ? "错误！！！" : "Error";
                MaterialMessageBox.ShowError(msg, title);
                return;
            }


            GlobalParameter.Instance.PassWord = PanelLockNewPassWord;
            if (CommunicationFactory.communication.IsOnline)
            {
                ushort[] data = PanelLockNewPassWord.Select(c => (ushort)c).ToArray();
                CommunicationFactory.communication.SendCommand(AudioChannels.DeviceSettings, SystemEnums.PanelLockPassword, data, ReadWriteEnums.WriteCtl);
                var msg1 = NLogConfig.Lang == 0 ? "修改密码成功" : "Password modification successful.";
                var title = NLogConfig.Lang == 0 ? "成功" : "success";
                IsEnabledPassword = false;
                MaterialMessageBox.Show(msg1, title);
            }
            PanelLockNewPassWord = string.Empty;
            PanelLockOldPassWord = string.Empty;
        }
        #endregion
        #region 使能面板锁
        /// <summary>
        /// 使能面板锁
        /// </summary>
        private void IsEnablePanelLock()
        {
            // Caches PanelLock in GlobalParameter and sends it as SystemEnums.PanelLock; skipped
            // while code is refreshing the page.
            if (!IsChanged) { return; }
            GlobalParameter.Instance.PanelLock = PanelLock;
            if (CommunicationFactory.communication.IsOnline)
            {
                ushort[] data = new ushort[1];
                data[0] = (ushort)PanelLock;
                CommunicationFactory.communication.SendCommand(AudioChannels.DeviceSettings, SystemEnums.PanelLock, data, ReadWriteEnums.WriteCtl);
            }
        }
        #endregion

        #region 调节步进
        /// <summary>
        /// obj is the chosen step index as text; v = 2 gives a 0.6 dB slider step. int.Parse throws
        /// on non-numeric text.
        /// </summary>
        private void StepChanged(object obj)
        {
            if (!IsChanged) { return; }
            int v = int.Parse(obj.ToString());

            GainSmallChange = (v + 1) * 0.2;

            // The GainStep that is cached and sent comes from the bound
            // BassMidHighBoostParameters, not from v; it goes out on LowMidHighBoost.
            GlobalParameter.Instance.BassMidHighBoostParameters.GainStep = BassMidHighBoostParameters.GainStep;

            if (CommunicationFactory.communication.IsOnline)
            {
                ushort[] data = new ushort[1];
                data[0] = BassMidHighBoostParameters.GainStep;
                CommunicationFactory.communication.SendCommand(AudioChannels.LowMidHighBoost, LowMidHighBoostParameterId.GainStep, data, ReadWriteEnums.WriteCtl);
            }
        }

        #endregion

    }
}
