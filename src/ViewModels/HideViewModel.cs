/*
 * Backs a WPF view that edits the five-band EQ of three hidden channels and manages preset files
 * kept in a HintMode folder beside the executable. The view's EQModel mirrors one stored channel
 * model in GlobalParameter.Instance.AllEQParam (23, 24 or 25, picked by HideMode). Each edit
 * command writes its change back to that store and, when the device is online, sends it through
 * CommunicationFactory.communication. Preset files hold the three stored models as JSON. A file
 * watcher keeps the file grid matched to the folder, and uploads take selected files one per call
 * from a shared list. A shared IsChanged flag is cleared while code sets bound values, so the edit
 * commands those updates trigger return early.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using BespokeFusion;
using BlankApp.Common;
using BlankApp.Enums;
using BlankApp.Events;
using BlankApp.helps;
using BlankApp.Link;
using BlankApp.Models;
using BlankApp.Properties;
using BlankApp.Service;
using Microsoft.Win32;
using NLog;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;

namespace BlankApp.ViewModels
{
    public class HideViewModel : BindableBase
    {
        /// <summary>
        /// Name that SaveDataToPC writes under. SelectionChanged fills it with the selected file
        /// names joined by commas, so selecting rows "A" and "B" gives "A,B".
        /// </summary>
        private string fileSaveName;

        public string FileSaveName
        {
            get { return fileSaveName; }
            set { fileSaveName = value; RaisePropertyChanged("FileSaveName"); }
        }

        /// <summary>
        /// Sixteen combo labels in the form "n-name". CreateDate fills them with placeholders, and
        /// UpdateControlRegion and SendHideMode replace them; the position is the 0-based device
        /// mode slot.
        /// </summary>
        private ObservableCollection<string> modeItemSource;

        public ObservableCollection<string> HideModeItemSource
        {
            get { return modeItemSource; }
            set { modeItemSource = value; RaisePropertyChanged("HideModeItemSource"); }
        }

        /// <summary>
        /// Editable name of the selected mode, without the "n-" prefix. ModeComboxChanged copies it
        /// from the global name table, and SaveMode sends it.
        /// </summary>
        private string modeName;

        public string ModeName
        {
            get { return modeName; }
            set { modeName = value; RaisePropertyChanged("ModeName"); }
        }

        /// <summary>
        /// Made Visible by SelectionChanged only when two or more rows are selected, otherwise
        /// Hidden.
        /// </summary>
        private Visibility isHideMode = Visibility.Hidden;

        public Visibility IsHideMode
        {
            get { return isHideMode; }
            set { isHideMode = value; RaisePropertyChanged("IsHideMode"); }
        }

        /// <summary>
        /// 0-based index of the selected mode in the combo. ModeComboxChanged ignores -1, which
        /// stands for no selection.
        /// </summary>
        private int modeIndex;

        public int ModeIndex
        {
            get { return modeIndex; }
            set { modeIndex = value; RaisePropertyChanged("ModeIndex"); }
        }

        private ObservableCollection<FileModel> dataGridItemSource;

        public ObservableCollection<FileModel> DataGridItemSource
        {
            get { return dataGridItemSource; }
            set { dataGridItemSource = value; RaisePropertyChanged("DataGridItemSource"); }
        }

        /// <summary>
        /// Files still waiting to upload. The list persists between calls, so each UpAlldataFromPC
        /// call removes and processes only its first entry, and it returns -1 once the list is
        /// empty.
        /// </summary>
        public List<FileModel> LoadPcLists { get; set; } = new  List<FileModel>();
     

        /// <summary>
        /// Guard flag checked by the edit and selection handlers. Code that sets bound EQ values or
        /// mode labels clears it first, so the commands fired by those bindings return instead of
        /// sending data back to the device, then sets it again afterwards.
        /// </summary>
        public bool IsChanged { get; set; }

        public IEventAggregator Aggregator { get; }

        private EQModel eQParam;

        public EQModel EQParam
        {
            get { return eQParam; }
            set { eQParam = value; RaisePropertyChanged("EQParam"); }
        }

        private ISoundCaptureSerive soundCaptureSerive;
        /// <summary>
        /// Selects the hidden channel: 0, 1 or 2 map to stored model 23, 24 or 25, and every other
        /// value falls back to the 0 case.
        /// </summary>
        private int hideMode;

        public int HideMode
        {
            get { return hideMode; }
            set { hideMode = value; RaisePropertyChanged("HideMode"); }
        }

        /// <summary>
        /// 0-based index of the band being edited, or -1 before any edit. The setter also calls
        /// GQFTColor.SetPEQColor so the chart marks that band.
        /// </summary>
        private int pEQ_N = -1;

        public int PEQ_N
        {
            get { return pEQ_N; }
            set { pEQ_N = value; GQFTColor.SetPEQColor(EQParam, value); RaisePropertyChanged("PEQ_N"); }
        }

        private bool isCapture;

        public bool IsCapture
        {
            get { return isCapture; }
            set { isCapture = value; RaisePropertyChanged("IsCapture"); }
        }

        /// <summary>
        /// Starts from the saved setting. OpenOrCloseSpectrum reads it as the requested state and
        /// writes it back to Settings.Default.
        /// </summary>
        private bool spectrumOnOff = Settings.Default.SpectrumOnOff;

        public bool SpectrumOnOff
        {
            get { return spectrumOnOff; }
            set { spectrumOnOff = value; RaisePropertyChanged("SpectrumOnOff"); }
        }

        public DelegateCommand<object> SelectionChangedCommand { get; set; }

        public DelegateCommand LoadModeCommand { get; set; }

        public DelegateCommand SaveModeCommand { get; set; }

        public DelegateCommand UpLoadPCCommand { get; set; }

        public DelegateCommand SavePCCommand { get; set; }

        public DelegateCommand DeleteCommand { get; set; }

        public DelegateCommand OpenOrCloseSpectrumCommand { get; set; }

        public DelegateCommand<object> GainValueChangedCommand { get; set; }

        public DelegateCommand<object> PEQ_TChangedCommand { get; set; }

        public DelegateCommand<object> FreqValueChangedCommand { get; set; }

        public DelegateCommand<object> QValueChangedCommand { get; set; }

        public DelegateCommand ResetChangedCommand { get; set; }

        public DelegateCommand ByPassChangedCommand { get; set; }

        public DelegateCommand CaptureSpectrumCommand { get; set; }

        public DelegateCommand HideModeCommand { get; set; }

        public DelegateCommand ModeComboxChangedCommand { get; set; }
        public DelegateCommand CopyCommand { get; set; }
        public DelegateCommand PasteCommand { get; set; }

        /// <summary>
        /// Set by UpdateControlRegion from GlobalParameter.Instance.HideModeString. When neither
        /// compared string matches, the previous value stays.
        /// </summary>
        private Visibility isVisibility;

        public Visibility IsVisibility
        {
            get { return isVisibility; }
            set { isVisibility = value; RaisePropertyChanged("IsVisibility"); }
        }

        private int currentChannal = -1;

        public int CurrentChannal
        {
            get { return currentChannal; }
            set { currentChannal = value; }
        }
        /// <summary>
        /// Default centre frequencies of the five bands. They are used when the EQ model is created
        /// and again by ResetChanged, indexed by band, so their count must cover
        /// EQParam.AmountOfDot.
        /// </summary>
        public float[] frequencies = new float[] { 20.5f, 75.8f, 292f, 1120f, 4320f };
        /// <summary>
        /// Slot last named by SendHideMode. SaveMode uses it to restore ModeIndex after the combo
        /// entry under that slot has been replaced.
        /// </summary>
        private int beforeIndex = 0;

        public HideViewModel(IEventAggregator Aggregator, ISoundCaptureSerive soundCaptureSerive)
        {
            
            this.Aggregator = Aggregator;
            this.soundCaptureSerive = soundCaptureSerive;
            DataGridItemSource = new ObservableCollection<FileModel>();
            // The combo labels must exist before UpdateControlRegion indexes all 16 of them.
            CreateDate();
            // Startup scan: each .h1EQdat file in HintMode becomes a row numbered 1..n in the
            // order Directory.GetFiles returns. If the folder is missing it is created instead, so
            // the grid starts empty.
            string currentDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "HintMode");
            if (Directory.Exists(currentDirectory))
            {
                string[] files = Directory.GetFiles(currentDirectory, "*.h1EQdat");
                foreach (var file in files)
                {
                    string fileName = Path.GetFileNameWithoutExtension(file);
                    int index = DataGridItemSource.Count + 1;
                    DataGridItemSource.Add(new FileModel()
                    {
                        FileNum = index,
                        FileName = fileName,
                        FileMode = 0

                    });
                }
            }
            else
            {
                DirectoryInfo info = new DirectoryInfo(currentDirectory);
                info.Create();
            }
            // The watcher starts after the scan. OnCreated skips names already in the grid, so a
            // file seen both by the scan and by the watcher appears only once.
            NotificationFiles(currentDirectory);
            ModeComboxChangedCommand = new DelegateCommand(ModeComboxChanged);
            // The view edits its own five-band model, separate from the stored channel models.
            // HideModeChanged copies values into it and the edit commands copy them back out.
            EQParam = GlobalParameter.Instance.CreateEQParam(5, frequencies, 0, 0);
            EQParam.IsDrawHL = false;
            EQParam.Name = "HideView";
            // Any band change publishes UpdateChatViewEvent with the name "HideView", so listeners
            // keyed on that name can redraw.
            EQParam.GFQT.ItemChanged += (e, s) => { Aggregator.GetEvent<UpdateChatViewEvent>().Publish(EQParam.Name); };
            GainValueChangedCommand = new DelegateCommand<object>(GainValueChanged);
            PEQ_TChangedCommand = new DelegateCommand<object>(PEQ_TChanged);
            FreqValueChangedCommand = new DelegateCommand<object>(FreqValueChanged);
            QValueChangedCommand = new DelegateCommand<object>(QValueChanged);
            CaptureSpectrumCommand = new DelegateCommand(CaptureSpectrum);
            OpenOrCloseSpectrumCommand = new DelegateCommand(OpenOrCloseSpectrum);
            ByPassChangedCommand = new DelegateCommand(ByPassChanged);
            HideModeCommand = new DelegateCommand(HideModeChanged);
            ResetChangedCommand = new DelegateCommand(ResetChanged);
            LoadModeCommand = new DelegateCommand(LoadMode);
            SaveModeCommand = new DelegateCommand(SaveMode);
            UpLoadPCCommand = new DelegateCommand(UpLoadDataFromPC);
            SavePCCommand = new DelegateCommand(SaveDataToPC);
            DeleteCommand = new DelegateCommand(Delete);
            CopyCommand= new DelegateCommand(Copy);
            PasteCommand = new DelegateCommand(Paste);

            SelectionChangedCommand = new DelegateCommand<object>(SelectionChanged);
            // Hands UpdateControlRegion to the aggregator under the view name, so a navigation or
            // refresh event can reload this view from the global state.
            Aggregator.UpdateControlRegion(UpdateControlRegion, "HideView");
            // Completes a LoadMode request. Only when LoadMode has raised IsLoadHideMode does it
            // refresh the controls from the newly read globals, clear the flag and publish the
            // message that hides the loading indicator.
            DataHandler.LoadFinishEvent += (s, e) =>
            {
                if (GlobalParameter.Instance.IsLoadHideMode)
                {
                    UpdateControlRegion(null);
                    GlobalParameter.Instance.IsLoadHideMode = false;
                    string title = NLogConfig.Lang == 0 ? "调用隐藏PC数据完成" : "Loading Data completed.";
                    Aggregator.GetEvent<UpdataDeviceEvent>().Publish(new PCLoadMode { IsShow = false, Message = title });
                }
            };
        }
        /// <summary>
        /// Copies preset files from clipboard file paths into HintMode. Grid rows are not added
        /// here; the watcher's OnCreated adds them once the copy lands.
        /// </summary>
        private void Paste()
        {
            IDataObject dataObject = Clipboard.GetDataObject();
            if (dataObject != null && dataObject.GetDataPresent(DataFormats.FileDrop))
            {
                string[] pastedPaths = (string[])dataObject.GetData(DataFormats.FileDrop);
                if (pastedPaths != null && pastedPaths.Length >= 0)
                {
                    string targetDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "HintMode");
                    foreach (string path in pastedPaths)
                    {
                        // Only paths containing the text "h1EQdat" are copied; others are skipped
                        // silently.
                        if (path.Contains("h1EQdat"))
                        {
                            string FileSaveName = Path.GetFileNameWithoutExtension(path);
                            string filePath = Path.Combine(targetDir, FileSaveName + ".h1EQdat");
                            // A file pasted back onto its own path is skipped, since copying a
                            // file over itself would fail.
                            if (path != filePath)
                            {
                                // If the grid already has that name, OK leaves the scan and goes
                                // on to overwrite. Cancel returns from the whole paste, so paths
                                // later in the list are not copied.
                                foreach (FileModel fileModel in DataGridItemSource)
                                {
                                    if (fileModel != null)
                                    {
                                        FileModel fileModel1 = fileModel;

                                        if (fileModel1.FileName == FileSaveName)
                                        {
                                            string title = NLogConfig.Lang == 0 ? "当前存在相同名称，是否覆盖当前数据？" : "Current data with the same name exists. Do you want to overwrite the current data?";
                                            string title1 = NLogConfig.Lang == 0 ? "警告！！！" : "Warning";

                                            if (MaterialMessageBox.ShowWithCancel(title, title1) == MessageBoxResult.OK)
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
                                File.Copy(path, filePath, true);
                                // Clears the read-only attribute the copy may carry over, so that
                                // later saves and deletes can change the file.
                                File.SetAttributes(filePath, File.GetAttributes(filePath) & ~FileAttributes.ReadOnly);
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Places the full HintMode paths of the selected rows on the clipboard as a file drop.
        /// Paste here, or any program that accepts dropped files, can then copy them.
        /// </summary>
        private void Copy()
        {
            List<string> modeNames = DataGridItemSource.Where(t => t.IsSelected == true).ToList().Select(item => item.FileName).ToList();
            string targetDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "HintMode");
            List<string> pastePaths = new List<string>();
            foreach (string modeName in modeNames)
            {
                string filePath = Path.Combine(targetDir, modeName + ".h1EQdat");
                pastePaths.Add(filePath);
            }

            Clipboard.SetDataObject(new DataObject(DataFormats.FileDrop, pastePaths.ToArray()));
        }

        /// <summary>
        /// Receives the grid's selected items. When IsChanged is false it returns at once, so rows
        /// keep whatever FileMode and visibility they already had.
        /// </summary>
        private void SelectionChanged(object obj)
        {
            if (!IsChanged)
            {
                return;
            }

            IEnumerable<FileModel> items = (obj as ObservableCollection<object>).Cast<FileModel>();
            foreach (FileModel item in DataGridItemSource)
            {
                // Every row's marker is hidden first, then only the rows of a multi-selection show
                // theirs again, so single selections show no marker.
                item._Visibility = Visibility.Hidden;
            }

            List<FileModel> list = items.ToList();
            if (list.Count >= 2)
            {
                foreach (FileModel item in list)
                {
                    item._Visibility = Visibility.Visible;
                }
            }

            int count = list.Count;
            // Over 16 rows the error shows before any FileMode is assigned, and FileSaveName keeps
            // its old value.
            if (count > 16)
            {
                string title1 = NLogConfig.Lang == 0 ? "选择数量超出范围，最大只支持16个！！！" : "The number of selected items is out of range. A maximum of 16 items are supported!";
                string title2 = NLogConfig.Lang == 0 ? "错误！！！" : "Error";
                MaterialMessageBox.ShowError(title1, title2);
                return;
            }

            // Selection order becomes the device mode slot: the first selected row gets slot 0 and
            // the third gets slot 2. UpAlldataFromPC sends this slot when uploading several files.
            for (int i = 0; i < count; i++)
            {
                list[i].FileMode = i;
            }

            List<string> modeNames = list.Select(item => item.FileName).ToList();
            FileSaveName = string.Join(",", modeNames);
            if (modeNames.Count >= 2)
            {
                IsHideMode = Visibility.Visible;
            }
            else
            {
                IsHideMode = Visibility.Hidden;
            }
        }

        /// <summary>
        /// 文件通知
        /// </summary>
        /// <param name="currentDirectory"></param>
        private void NotificationFiles(string currentDirectory)
        {
            // Watches HintMode for preset files. The handlers look rows up by file name without
            // its extension, so a matching file in a subfolder is treated the same as one at the
            // top level.
            FileSystemWatcher watcher = new FileSystemWatcher(currentDirectory ?? "")
            {
                NotifyFilter = NotifyFilters.FileName
                         | NotifyFilters.DirectoryName
                         | NotifyFilters.Attributes
                         | NotifyFilters.Size
                         | NotifyFilters.LastWrite
                         | NotifyFilters.LastAccess
                         | NotifyFilters.CreationTime
                         | NotifyFilters.Security
            };
            watcher.Created += OnCreated;
            watcher.Deleted += OnDeleted;
            watcher.Renamed += OnRenamed;

            watcher.Filter = "*.h1EQdat";
            watcher.IncludeSubdirectories = true;
            watcher.EnableRaisingEvents = true;
        }

        private void OnRenamed(object sender, RenamedEventArgs e)
        {
            // Watcher events arrive off the UI thread, so every handler posts its work to the WPF
            // dispatcher before touching the bound collection.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                string oldName = Path.GetFileNameWithoutExtension(e.OldName);
                string newName = Path.GetFileNameWithoutExtension(e.Name);
                // Only the first row with the old name is renamed. If no row matches, the rename
                // is ignored rather than added.
                FileModel renamed = DataGridItemSource.FirstOrDefault(x => x.FileName == oldName);
                if (renamed != null)
                {
                    renamed.FileName = newName;
                }
            }));
        }

        private void OnCreated(object sender, FileSystemEventArgs e)
        {

            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                string FileSaveName = Path.GetFileNameWithoutExtension(e.Name);
                // A name already in the grid is not added again. A new row is numbered one past
                // the current count, so after three rows it gets 4.
                if (!DataGridItemSource.Any(t => t.FileName == FileSaveName))
                {
                    int index = DataGridItemSource.Count + 1;
                    DataGridItemSource.Add(new FileModel()
                    {
                        FileNum = index,
                        FileName = FileSaveName,
                        FileMode = 0
                    });
                }
            }));
        }

        private void OnDeleted(object sender, FileSystemEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                string FileName = Path.GetFileNameWithoutExtension(e.Name);
                // After a removal the rows are renumbered 1..n in order. Delete has usually
                // removed the row already, so then only this renumbering runs.
                if (DataGridItemSource.Any(t => t.FileName == FileName))
                {
                    FileModel fileModel = DataGridItemSource.FirstOrDefault(t => t.FileName == FileName);
                    DataGridItemSource.Remove(fileModel);
                }

                int i = 0;
                foreach (FileModel item in DataGridItemSource)
                {
                    i += 1;
                    item.FileNum = i;
                }
            }));
        }

        /// <summary>
        /// 从PC调用模式数据到频响图，此时的数据还保留在频响图上，没有发送到芯片端
        /// </summary>
        private async void UpLoadDataFromPC()
        {
            // Starts uploading the selected presets. It requires an online device and 1 to 16
            // selected rows, asks for confirmation, sets the shared progress counters and shows
            // the loading view, then handles only the first file.
            if (!CommunicationFactory.communication.IsOnline)
            {
                string title1 = NLogConfig.Lang == 0 ? "请先连接到设备！" : "Please connect to the device first!";
                string title2 = NLogConfig.Lang == 0 ? "错误！！！" : "Error";
                MaterialMessageBox.ShowError(title1, title2);
                return;
            }
            // Replaces the shared queue with the current selection in grid order. Entries left
            // over from an earlier upload are dropped.
            LoadPcLists = DataGridItemSource.Where(t => t.IsSelected == true).ToList();
            if (LoadPcLists.Count > 16)
            {
                string title1 = NLogConfig.Lang == 0 ? "选择数量超出范围，最大只支持16个！！！" : "The number of selected items is out of range. A maximum of 16 items are supported!";
                string title2 = NLogConfig.Lang == 0 ? "错误！！！" : "Error";
                MaterialMessageBox.ShowError(title1, title2);
                return;
            }

            List<string> modeNames = LoadPcLists.Select(item => item.FileName).ToList();
            if (LoadPcLists.Count == 0)
            {
                string title1 = NLogConfig.Lang == 0 ? "请先选中需要加载的数据！" : "Please select the data you want to load first!";
                string title2 = NLogConfig.Lang == 0 ? "错误！！！" : "Error";
                MaterialMessageBox.ShowError(title1, title2);
                return;
            }

            string title = NLogConfig.Lang == 0 ? ("是否加载" + string.Join(",", modeNames) + "数据?") : ("Are you sure you want to Load  " + string.Join(",", modeNames) + "?");
            string title3 = NLogConfig.Lang == 0 ? "提示！" : "Info";
            if (MaterialMessageBox.ShowWithCancel(title, title3) == MessageBoxResult.OK)
            {
                try
                {
                    // LoadPCNum records how many files this run holds, and CurrentLoadPcNumber
                    // starts at 0. UpAlldataFromPC increases it by one per file processed.
                    GlobalParameter.Instance.PcDownLoadProgres = 21;
                    GlobalParameter.Instance.LoadPCNum = LoadPcLists.Count();
                    GlobalParameter.Instance.IsLoadHidePC = true;
                    GlobalParameter.Instance.CurrentLoadPcNumber = 0;
                    Aggregator.GetEvent<UpdataDeviceEvent>().Publish(new PCLoadMode { IsShow = true });
                    await UpAlldataFromPC();
                }
                catch (Exception exc)
                {
                    // A failure re-enables the edit handlers, ends the load with its queue emptied,
                    // hides the loading view with a failure message and logs the exception.
                    IsChanged = true;
                    GlobalParameter.Instance.IsLoadHidePC = false;
                    LoadPcLists.Clear();
                    string title1 = NLogConfig.Lang == 0 ? "加载隐藏PC数据失败" : "Failed to load PC data.";
                    Aggregator.GetEvent<UpdataDeviceEvent>().Publish(new PCLoadMode { IsShow = false, Message = title1 });
                    App.logger.Error(exc, "加载隐藏PC数据失败");
                }
            }
        }

        /// <summary>
        ///是单个文件加载，只需要将这个文件的音频数据加载到频响图上
        ///多个文件加载，默认是加载模式1，然后调用加载模式1的数据，当模式2及以后加载的时候，先从PC端获取音频数据，然后发送工作模式数据到设备端，再将PC的音频数据发送到芯片端
        /// </summary>
        public async Task<int> UpAlldataFromPC()
        {
            // Processes one queued file and returns 0, or returns -1 once the queue is empty.
            if (LoadPcLists.Count == 0)
            {
                return -1;
            }
            GlobalParameter.Instance.CurrentLoadPcNumber++;
            // The choice counts the grid's current selection, not the entries left in the queue.
            // With one selected row the file only replaces the stored hidden channels and is sent,
            // without switching the device mode.
            if (DataGridItemSource.Count(t => t.IsSelected == true) <= 1)
            {
                FileModel item = LoadPcLists.First();
                LoadPcLists.Remove(item);
                string loadModeFilePath = Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "HintMode"), item.FileName + ".h1EQdat");
                string json = File.ReadAllText(loadModeFilePath);
                AudioChannelsData configData = JsonSerializer.Deserialize<AudioChannelsData>(json);
                GlobalParameter.Instance.AllEQParam[23] = configData.MusicHidden;
                GlobalParameter.Instance.AllEQParam[24] = configData.MICAHidden;
                GlobalParameter.Instance.AllEQParam[25] = configData.MICBHidden;

                CreateDownLoadPacket();
            }
            else
            {
                // With several rows selected, the device is first switched to the row's slot
                // (FileMode). The 500 ms delay gives it time before the channel data follows.
                FileModel item = LoadPcLists.First();
                LoadPcLists.Remove(item);
                ushort[] data = new ushort[1] { (ushort)item.FileMode };
                GlobalParameter.Instance.CurrentHideMode = item.FileMode;
                CommunicationFactory.communication.SendCommand(AudioChannels.DeviceSettings, SystemEnums.HideLoadDeviceMode, data);
                await Task.Delay(500);

                string loadModeFilePath = Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "HintMode"), item.FileName + ".h1EQdat");
                string json = File.ReadAllText(loadModeFilePath);
                AudioChannelsData configData = JsonSerializer.Deserialize<AudioChannelsData>(json);
                // The file's JSON holds three channel models. They replace stored models 23 to 25
                // outright, the same indices SaveDataToPC writes from.
                GlobalParameter.Instance.AllEQParam[23] = configData.MusicHidden;
                GlobalParameter.Instance.AllEQParam[24] = configData.MICAHidden;
                GlobalParameter.Instance.AllEQParam[25] = configData.MICBHidden;

                CreateDownLoadPacket();
                // Afterwards the slot is renamed on the device with the name already held in the
                // global table for that slot, not with the file name.
                SendHideMode(GlobalParameter.Instance.HideModeItemSource[data[0]], data[0]);
            }
            return 0;
        }

        /// <summary>
        /// For each hidden channel, ReverseData.ReverseDataHideInit runs before that channel's
        /// ChannelData bytes are read and sent. Each channel goes out as a single message.
        /// </summary>
        private void CreateDownLoadPacket()
        {
            ReverseData.ReverseDataHideInit(AudioChannels.MusicHidden);
            ReverseData.ReverseDataHideInit(AudioChannels.MICAHidden);
            ReverseData.ReverseDataHideInit(AudioChannels.MICBHidden);
            SendMessage(GlobalParameter.Instance.ChannelData[AudioChannels.MusicHidden], 1, AudioChannels.MusicHidden);
            SendMessage(GlobalParameter.Instance.ChannelData[AudioChannels.MICAHidden], 1, AudioChannels.MICAHidden);
            SendMessage(GlobalParameter.Instance.ChannelData[AudioChannels.MICBHidden], 1, AudioChannels.MICBHidden);
        }
        /// <summary>
        /// Sends a byte list in chunks of up to 50 entries, one chunk per loop pass, for pieceCount
        /// passes. Each message is [channel, word offset, data...]; the offset is the chunk's byte
        /// start divided by two.
        /// </summary>
        private void SendMessage(List<byte> bytes, int pieceCount, AudioChannels moduleEnums)
        {
            ushort[] payLoad;
            int MessageLength = 50;
            for (int i = 0; i < pieceCount; i++)
            {
                int offset = i * MessageLength;
                int remaining = bytes.Count - offset;
                // A full chunk gives 52 words. A shorter tail gives remaining + 2 words: with 36
                // bytes and i = 0, remaining = 36 and the array holds 38. When nothing is left,
                // remaining ≤ 0 and no message is sent.
                if (remaining >= MessageLength)
                {
                    payLoad = new ushort[MessageLength + 2];
                    payLoad[0] = (byte)moduleEnums;
                    // For a second pass, i = 1, offset is 50, so the offset word is 25.
                    payLoad[1] = (ushort)(offset / 2);
                    for (int j = 0; j < MessageLength; j++)
                    {
                        payLoad[2 + j] = bytes[offset + j];
                    }
                    CommunicationFactory.communication.SendCommand(AudioChannels.DeviceSettings, SystemEnums.DownPCDataToDevice, payLoad);
                }
                else if (remaining > 0)
                {
                    payLoad = new ushort[remaining + 2];
                    payLoad[0] = (byte)moduleEnums;
                    payLoad[1] = (ushort)(offset / 2);
                    for (int j = 0; j < remaining; j++)
                    {
                        payLoad[2 + j] = bytes[offset + j];
                    }
                    CommunicationFactory.communication.SendCommand(AudioChannels.DeviceSettings, SystemEnums.DownPCDataToDevice, payLoad);
                }
            }
        }

        /// <summary>
        /// 删除数据
        /// </summary>
        private void Delete()
        {
            //检查是否有选中数据
            if (!DataGridItemSource.Any(t => t.IsSelected == true))
            {
                string message = NLogConfig.Lang == 0 ? "请先选中需要加载的数据！！！" : "Please select the data to be loaded first!";
                string title2 = NLogConfig.Lang == 0 ? "错误！！！" : "Error";
                MaterialMessageBox.ShowError(message, title2);
                return;
            }

            List<FileModel> ModeFiles = DataGridItemSource.Where(t => t.IsSelected == true).ToList();
            List<string> modeNames = ModeFiles.Select(item => item.FileName).ToList();

            string title = NLogConfig.Lang == 0 ? ("是否删除" + string.Join(",", modeNames) + "数据?") : ("Are you sure you want to delete the data for " + string.Join(",", modeNames) + "?");
            string title1 = NLogConfig.Lang == 0 ? "提示！" : "Info";
            if (MaterialMessageBox.ShowWithCancel(title, title1) == MessageBoxResult.OK)
            {
                foreach (FileModel item in ModeFiles)
                {
                    try
                    {
                        string fullPath = Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "HintMode"), item.FileName + ".h1EQdat");
                        if (File.Exists(fullPath))
                        {
                            File.Delete(fullPath);
                            // The row is removed and the grid renumbered right away. The watcher's
                            // later delete event then finds no row and only renumbers again.
                            DataGridItemSource.Remove(item);
                            for (int i = 0; i < DataGridItemSource.Count; i++)
                            {
                                DataGridItemSource[i].FileNum = i + 1;
                            }
                        }
                    }
                    catch (Exception exce)
                    {
                        string title2 = NLogConfig.Lang == 0 ? "删除数据失败！！！" : "Fail To Delete Data !";
                        title1 = NLogConfig.Lang == 0 ? "失败" : "Error";
                        MaterialMessageBox.Show(title2, title1);
                        App.logger.Error(exce, "删除数据失败");
                        return;
                    }
                }
                string title3 = NLogConfig.Lang == 0 ? "删除数据成功！！！" : "Data deletion successful!";
                title1 = NLogConfig.Lang == 0 ? "成功" : "success";
                MaterialMessageBox.Show(title3, title1);
            }

        }

        /// <summary>
        /// 保存数据到PC
        /// </summary>
        private void SaveDataToPC()
        {
            // Writes the three stored hidden channel models to HintMode under FileSaveName. An
            // empty name does nothing, and an existing name needs the user's OK to overwrite.
            if (!string.IsNullOrEmpty(FileSaveName))
            {
                if (DataGridItemSource.Any(t => t.FileName == FileSaveName))
                {
                    string title = NLogConfig.Lang == 0 ? "当前存在相同名称，是否覆盖当前数据？" : "Current data with the same name exists. Do you want to overwrite the current data?";
                    string title1 = NLogConfig.Lang == 0 ? "警告！！！" : "Warning";
                    if (MaterialMessageBox.ShowWithCancel(title, title1) != MessageBoxResult.OK)
                    {
                        return;
                    }
                }
                // The JSON shape matches what UpAlldataFromPC reads back: the three stored models
                // 23, 24 and 25 under their channel names.
                string json = JsonSerializer.Serialize(new AudioChannelsData
                {
                    MusicHidden = GlobalParameter.Instance.AllEQParam[23],
                    MICAHidden = GlobalParameter.Instance.AllEQParam[24],
                    MICBHidden = GlobalParameter.Instance.AllEQParam[25]
                });
                // No row is added here; the watcher's OnCreated adds it, and on overwrite the
                // existing row simply stays.
                File.WriteAllText(Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "HintMode"), FileSaveName + ".h1EQdat"), json);

                string title2 = NLogConfig.Lang == 0 ? "成功保存数据到PC！" : "Data saved successfully to your PC!";
                string title3 = NLogConfig.Lang == 0 ? "成功" : "success";
                MaterialMessageBox.Show(title2, title3);
            }
        }


        /// <summary>
        /// Renames a mode slot. The combo label becomes "n-name" and the global name table is
        /// updated; the device is told only when online. An empty name changes nothing.
        /// </summary>
        private void SendHideMode(string ModeName, int ModeIndex)
        {
            if (!string.IsNullOrEmpty(ModeName))
            {
                beforeIndex = ModeIndex;
                HideModeItemSource[beforeIndex] = $"{ModeIndex + 1}-" + ModeName;
                GlobalParameter.Instance.HideModeItemSource[ModeIndex] = ModeName;
                if (CommunicationFactory.communication.IsOnline)
                {
                    byte a, b;
                    ushort[] VoiceSoundHand = new ushort[22];
                    VoiceSoundHand[0] = (byte)ModeIndex;
                    VoiceSoundHand[1] = 0;
                    // The name is sent as UTF-8 bytes, one byte per word, in words 2 to 21 after
                    // the slot index and a 0. NUL characters are turned into spaces first.
                    byte[] bytes = Encoding.UTF8.GetBytes(ModeName.Replace('\0', ' '));
                    for (int i = 0; i < bytes.Count() && i < 20; i++)
                    {
                        VoiceSoundHand[i + 2] = bytes[i];
                    }
                    // Short names are padded with spaces to 20 bytes: "Live" fills words 2 to 5
                    // and spaces fill 6 to 21. Names longer than 20 bytes are cut at byte 20 and
                    // get no padding.
                    for (int i = bytes.Count(); i < 20; i++)
                    {
                        VoiceSoundHand[i + 2] = (byte)' ';
                    }
                    a = 30;
                    b = 33;
                    CommunicationFactory.communication.SendCommand(a, b, VoiceSoundHand);
                }
            }
        }
        /// <summary>
        /// 保存当前隐藏模式
        /// </summary>
        private void SaveMode()
        {
            // With no name or no slot selected nothing is saved. IsChanged is off while the combo
            // entry is replaced, so ModeComboxChanged does not overwrite ModeName. ModeIndex is
            // then set back to the renamed slot.
            if (string.IsNullOrEmpty(ModeName) || -1 == ModeIndex) return;
            IsChanged = false;
            SendHideMode(ModeName, ModeIndex);
            ModeIndex = beforeIndex;
            IsChanged = true;
            string title = NLogConfig.Lang == 0 ? "模式保存成功" : "The mode has been saved successfully";
            string title1 = NLogConfig.Lang == 0 ? "成功！" : "success";
            MaterialMessageBox.Show(title, title1);
        }

        /// <summary>
        /// 加载隐藏模式
        /// </summary>
        private void LoadMode()
        {
            // Asks the device for a stored mode's hidden data. CurrentHideMode is recorded even
            // when offline, but the requests go out only when online; with no slot selected
            // nothing happens.
            if (-1 == ModeIndex) return;
            GlobalParameter.Instance.CurrentHideMode = ModeIndex;
            if (CommunicationFactory.communication.IsOnline)
            {
                Aggregator.GetEvent<LoadingEvent>().Publish(true);
                // Raises the flag the LoadFinishEvent handler in the constructor waits for, then
                // empties the three channel buffers so the data read next starts from nothing.
                GlobalParameter.Instance.IsLoadHideMode = true;

                GlobalParameter.Instance.ChannelData[AudioChannels.MusicHidden].Clear();
                GlobalParameter.Instance.ChannelData[AudioChannels.MICAHidden].Clear();
                GlobalParameter.Instance.ChannelData[AudioChannels.MICBHidden].Clear();
                ushort[] vs = new ushort[1] { (ushort)ModeIndex };
                CommunicationFactory.communication.SendCommand(AudioChannels.DeviceSettings, SystemEnums.HideLoadDeviceMode, vs, ReadWriteEnums.WriteCtl);
                // The mode-load write goes first and the read request second, so the data read
                // back belongs to the mode just selected.
                ushort[] data5 = new ushort[2] { 22, 0 };
                CommunicationFactory.communication.SendCommand(AudioChannels.DeviceSettings, SystemEnums.LoadDeviceDataToPC, data5, ReadWriteEnums.ReadCtl);
            }
        }

        private void ModeComboxChanged()
        {
            // Runs when the combo selection changes. It shows the chosen slot's name from the
            // global table, skipping refreshes done with IsChanged off and the -1 index.
            if (!IsChanged || -1 == ModeIndex)
            {
                return;
            }
            ModeName = GlobalParameter.Instance.HideModeItemSource[ModeIndex];
        }

        private void CreateDate()
        {
            // Sixteen placeholder labels, "Mode1" to "Mode16". UpdateControlRegion replaces them
            // with names from the global table.
            HideModeItemSource = new ObservableCollection<string>();
            for (int i = 0; i <= 15; i++)
            {
                HideModeItemSource.Add($"Mode{i + 1}");
            }
        }

        private void ByPassChanged()
        {
            if (!IsChanged)
            {
                return;
            }
            Aggregator.GetEvent<UpdateChatViewEvent>().Publish(EQParam.Name);
            // The command address is 22, 23 or 24 by HideMode, one below the stored model index it
            // updates (23, 24, 25). The device gets 1 for bypass on and 0 for off.
            byte num = 0;
            byte Right = 22;
            if (HideMode == 1)
            {
                Right = 23;
            }
            else if (HideMode == 2)
            {
                Right = 24;
            }
            GlobalParameter.Instance.AllEQParam[Right + 1].ByBass = EQParam.ByBass;
            if (CommunicationFactory.communication.IsOnline)
            {
                ushort[] data = new ushort[1] { (ushort)(EQParam.ByBass ? 1 : 0) };
                CommunicationFactory.communication.SendCommand(Right, num, data);
            }
        }

        private void UpdateControlRegion(MenuModel model)
        {
            // Reloads every bound value from global state with IsChanged off, so none of the
            // resulting commands send anything. HideModeChanged turns IsChanged back on at its
            // end.
            IsChanged = false;
            // Two fixed strings decide whether the restricted controls show. Any other value
            // leaves IsVisibility as it was.
            if (GlobalParameter.Instance.HideModeString == "manager0419")
            {
                IsVisibility = Visibility.Visible;
            }
            else if (GlobalParameter.Instance.HideModeString == "MANAGER1984")
            {
                IsVisibility = Visibility.Hidden;
            }
            SpectrumOnOff = Settings.Default.SpectrumOnOff;

            if (SpectrumOnOff)
            {
                 soundCaptureSerive.ModuleName = EQParam.Name;
            }
                
            IsCapture = Settings.Default.CaptureSpectrum;
            // All 16 labels are rebuilt from the global name table. ModeIndex comes from
            // CurrentHideMode, which must be 0 to 15 for the name lookup.
            for (int i = 0; i < 16; i++)
            {
                HideModeItemSource[i] = $"{i + 1}-" + GlobalParameter.Instance.HideModeItemSource[i];
            }
            ModeIndex = GlobalParameter.Instance.CurrentHideMode;
            ModeName = GlobalParameter.Instance.HideModeItemSource[ModeIndex];
            HideModeChanged();
            IsChanged = true;
        }

        private void ResetChanged()
        {
            IsChanged = false;
            // Resets the view and the selected stored channel to flat: Q and S 1, gain 0, type 1
            // and the default frequencies. HideMode 0, 1 and 2 use stored model 23, 24 or 25 and
            // reset code 15, 16 or 17.
            byte num = 15;
            byte rightChannel = 23;
            if (HideMode == 1)
            {
                rightChannel = 24;
                num = 16;
            }
            else if (HideMode == 2)
            {
                rightChannel = 25;
                num = 17;

            }
            for (int i = 0; i < EQParam.AmountOfDot; i++)
            {
                EQParam.GFQT[i].QValue = 1f;
                EQParam.GFQT[i].SValue = 1f;
                EQParam.GFQT[i].Gain = 0f;
                EQParam.GFQT[i].PEQ_T = 1;
                EQParam.GFQT[i].Freq = frequencies[i];
                GlobalParameter.Instance.AllEQParam[rightChannel].GFQT[i].QValue = 1f;
                GlobalParameter.Instance.AllEQParam[rightChannel].GFQT[i].SValue = 1f;
                GlobalParameter.Instance.AllEQParam[rightChannel].GFQT[i].Gain = 0f;
                GlobalParameter.Instance.AllEQParam[rightChannel].GFQT[i].PEQ_T = 1;
                GlobalParameter.Instance.AllEQParam[rightChannel].GFQT[i].Freq = frequencies[i];
            }
            if (CommunicationFactory.communication.IsOnline)
            {
                ushort[] vs = new ushort[1] { 1 };
                // The reset goes out as one command, not a message per band, so the device is
                // expected to apply the same defaults itself.
                CommunicationFactory.communication.SendCommand(AudioChannels.EqualizerReset, num, vs);
            }
            IsChanged = true;
        }


        /// <summary>
        /// 通道改变时
        /// </summary>
        private void HideModeChanged()
        {
            // Copies the stored model for the chosen channel into the view with IsChanged off. The
            // band commands fired by the bindings therefore do not echo these values back to the
            // device.
            IsChanged = false;
            byte Left = 23;
            if (HideMode == 1)
            {
                Left = 24;
            }
            else if (HideMode == 2)
            {
                Left = 25;
            }

            for (int i = 0; i < EQParam.AmountOfDot; i++)
            {
                EQParam.GFQT[i].PEQ_T = GlobalParameter.Instance.AllEQParam[Left].GFQT[i].PEQ_T;
                // The view has one Q field. For types 2 and 3 it shows the stored SValue, for
                // other types the stored QValue, matching where QValueChanged and PEQ_TChanged
                // write.
                if (EQParam.GFQT[i].PEQ_T == 3 || EQParam.GFQT[i].PEQ_T == 2)
                {
                    EQParam.GFQT[i].QValue = GlobalParameter.Instance.AllEQParam[Left].GFQT[i].SValue;
                }
                else
                {
                    EQParam.GFQT[i].QValue = GlobalParameter.Instance.AllEQParam[Left].GFQT[i].QValue;
                }

                EQParam.GFQT[i].Gain = GlobalParameter.Instance.AllEQParam[Left].GFQT[i].Gain;
                EQParam.GFQT[i].Freq = GlobalParameter.Instance.AllEQParam[Left].GFQT[i].Freq;
            }
            EQParam.ByBass = GlobalParameter.Instance.AllEQParam[Left].ByBass;
            IsChanged = true;
        }

        #region 频谱数据

        /// <summary>
        /// 显示或关闭频谱
        /// </summary>
        private void OpenOrCloseSpectrum()
        {
            try
            {
                // SpectrumOnOff already holds the requested state. Turning it off also stops
                // capture and clears the saved capture flag before the new state is saved and
                // published.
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
                SpectrumOnOff = false;
                Settings.Default.SpectrumOnOff = false;
                string title1 = NLogConfig.Lang == 0 ? "找不到录音设备" : "Recording device not found.";
                string title2 = NLogConfig.Lang == 0 ? "错误" : "Error";
                MaterialMessageBox.ShowError(title1, title2);
            }
        }

        /// <summary>
        /// 捕捉频谱
        /// </summary>
        private void CaptureSpectrum()
        {
            try
            {
                // Capture only works with the spectrum on; otherwise the toggle is undone and an
                // error shows.
                if (!SpectrumOnOff)
                {
                    IsCapture = false;
                    string title1 = NLogConfig.Lang == 0 ? "未打开频谱" : "Spectrum not opened.";
                    string title2 = NLogConfig.Lang == 0 ? "错误" : "Error";
                    MaterialMessageBox.ShowError(title1, title2);
                    return;
                }
                // With capture running, IsCapture true pauses the display and false restarts it.
                // The state is saved only in that case.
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
                string title1 = NLogConfig.Lang == 0 ? "捕捉频谱出错" : "Error capturing spectrum.";
                string title2 = NLogConfig.Lang == 0 ? "错误" : "Error";
                MaterialMessageBox.ShowError(title1, title2);
            }
        }

        #endregion

        #region 均衡器参数改变

        /// <summary>
        /// 增益改变时
        /// </summary>
        /// <param name="num">几号点</param>
        private void GainValueChanged(object num)
        {
            if (num == null || !IsChanged)
            {
                return;
            }
            IsChanged = false;
            // The command parameter is the 1-based band number, so "2" gives PEQ_N 1.
            PEQ_N = Convert.ToInt32(num.ToString()) - 1;
            // Gain snaps to 0.2 dB steps: 1.13 / 0.2 = 5.65, which rounds to 6 and gives 1.2.
            EQParam.GFQT[PEQ_N].Gain = (float)(Math.Round(EQParam.GFQT[PEQ_N].Gain / 0.2) * 0.2);
            // Each band owns five parameters at 1 + 5n (type), 2 + 5n (frequency), 3 + 5n (gain),
            // 4 + 5n (Q) and 5 + 5n (S). Gain of band 2 (n = 1) goes to address 8.
            byte index = (byte)(3 + PEQ_N * 5);
            byte rightChannel = 22;
            if (HideMode == 1)
            {
                rightChannel = 23;
            }
            else if (HideMode == 2)
            {
                rightChannel = 24;
            }
            GlobalParameter.Instance.AllEQParam[rightChannel + 1].GFQT[PEQ_N].Gain = EQParam.GFQT[PEQ_N].Gain;
            if (CommunicationFactory.communication.IsOnline)
            {
                // The device value counts 0.2 dB steps up from -24 dB: 1.2 dB gives (1.2 + 24) /
                // 0.2 = 126, and -24 dB gives 0.
                ushort data = (ushort)Math.Round((EQParam.GFQT[PEQ_N].Gain + 24f) / 0.2);
                CommunicationFactory.communication.SendCommand(rightChannel,index, new ushort[] { data });
            }
            IsChanged = true;
        }

        /// <summary>
        /// Q值改变时
        /// </summary>
        /// <param name="obj">几号点</param>
        private void QValueChanged(object obj)
        {
            if (obj == null || !IsChanged)
            {
                return;
            }
            IsChanged = false;
            PEQ_N = Convert.ToInt32(obj.ToString()) - 1;
            byte rightChannel = 22;
            if (HideMode == 1)
            {
                rightChannel = 23;
            }
            else if (HideMode == 2)
            {
                rightChannel = 24;
            }
            byte index;
            // Types 0 and 1 store the slider value as QValue at address 4 + 5n. Other types cap it
            // at 2, store it as SValue and use address 5 + 5n.
            if (EQParam.GFQT[PEQ_N].PEQ_T == 0 || EQParam.GFQT[PEQ_N].PEQ_T == 1)
            {
                GlobalParameter.Instance.AllEQParam[rightChannel + 1].GFQT[PEQ_N].QValue = EQParam.GFQT[PEQ_N].QValue;
                index = (byte)(4 + PEQ_N * 5);
            }
            else
            {
                if (EQParam.GFQT[PEQ_N].QValue >= 2f)
                {
                    EQParam.GFQT[PEQ_N].QValue = 2f;
                }
                GlobalParameter.Instance.AllEQParam[rightChannel + 1].GFQT[PEQ_N].SValue = EQParam.GFQT[PEQ_N].QValue;
                index = (byte)(5 + PEQ_N * 5);
            }

            if (CommunicationFactory.communication.IsOnline)
            {
                // The device gets the index of the nearest entry in ValuesTab.EQ_QTab, not the Q
                // value itself.
                ushort QValue = (ushort)GlobalParameter.Instance.FindClosestIndex(EQParam.GFQT[PEQ_N].QValue, ValuesTab.EQ_QTab);

                CommunicationFactory.communication.SendCommand(rightChannel, index, new ushort[] { QValue });
            }
            IsChanged = true;

        }

        /// <summary>
        /// 频率改变时
        /// </summary>
        /// <param name="obj">几号点</param>
        private void FreqValueChanged(object obj)
        {
            if (obj == null || !IsChanged)
            {
                return;
            }
            // Unlike gain and Q, this leaves IsChanged on while it runs.
            PEQ_N = Convert.ToInt32(obj.ToString()) - 1;
            byte index = (byte)(2 + PEQ_N * 5);
            byte rightChannel = 22;
            if (HideMode == 1)
            {
                rightChannel = 23;
            }
            else if (HideMode == 2)
            {
                rightChannel = 24;
            }

            GlobalParameter.Instance.AllEQParam[rightChannel + 1].GFQT[PEQ_N].Freq = EQParam.GFQT[PEQ_N].Freq;

            if (CommunicationFactory.communication.IsOnline)
            {
                // The stored frequency keeps the exact value, while the device gets the index of
                // the nearest entry in ValuesTab.FreqTable.
                ushort[] data = new ushort[1] { (ushort)GlobalParameter.Instance.FindClosestIndex(EQParam.GFQT[PEQ_N].Freq, ValuesTab.FreqTable) };
                CommunicationFactory.communication.SendCommand(rightChannel, index, data);
            }
        }

        /// <summary>
        /// Q值模式改变时
        /// </summary>
        /// <param name="obj">几号点</param>
        private void PEQ_TChanged(object obj)
        {
            if (obj == null || !IsChanged)
            {
                return;
            }
            PEQ_N = Convert.ToInt32(obj.ToString()) - 1;
            byte index = (byte)(1 + PEQ_N * 5);
            byte rightChannel = 22;
            if (HideMode == 1)
            {
                rightChannel = 23;
            }
            else if (HideMode == 2)
            {
                rightChannel = 24;
            }
            // The type is already changed in the view, so the Q field is reloaded from the stored
            // value that belongs to the new type (SValue for 2 and 3). Only after that is the new
            // type stored, keeping the two Q values separate.
            if (EQParam.GFQT[PEQ_N].PEQ_T == 3 || EQParam.GFQT[PEQ_N].PEQ_T == 2)
            {
                EQParam.GFQT[PEQ_N].QValue = GlobalParameter.Instance.AllEQParam[rightChannel + 1].GFQT[PEQ_N].SValue;
            }
            else
            {
                EQParam.GFQT[PEQ_N].QValue = GlobalParameter.Instance.AllEQParam[rightChannel + 1].GFQT[PEQ_N].QValue;
            }
            GlobalParameter.Instance.AllEQParam[rightChannel + 1].GFQT[PEQ_N].PEQ_T = EQParam.GFQT[PEQ_N].PEQ_T;
            if (CommunicationFactory.communication.IsOnline)
            {
                // The type number is sent as-is to address 1 + 5n.
                ushort data = (ushort)EQParam.GFQT[PEQ_N].PEQ_T;
                CommunicationFactory.communication.SendCommand(rightChannel, index, new ushort[] { data });
            }

        }


        #endregion

    }
}
