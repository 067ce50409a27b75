/*
 * Keeps the main window's menu, its visible page and its pop-up dialogs in step. Configure fills
 * the menu list and shows the first page, and SelectedCommand then sends each choice to Select.
 * Select either shows one of the page slots in MenuModelsVisibility and publishes the chosen menu
 * on UpdateParametersEvent, or opens the input, system or save window. Clicking the main window or
 * receiving CloseDialogEvent closes those windows and puts the selection back on the page
 * remembered in BeforeSelectModelStr. A finished data load republishes the current menu so the
 * open page can refresh.
 */
using BlankApp.Common;
using BlankApp.Dialog;
using BlankApp.Events;
using BlankApp.Models;
using MaterialDesignThemes.Wpf;
using Prism.Commands;
using Prism.Events;
using Prism.Ioc;
using Prism.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.Json;
using System.Windows;
using System.Windows.Threading;

namespace BlankApp.ViewModels
{
    public class MainWindowViewModel : BindableBase,IConfigureService
    {
        private string _title = "VX9_V1.1.2_数字处理器";
        /// <summary>
        /// One slot per page, indexed by MenuModel.Num (0 to 8), so only the slot of the chosen
        /// page needs to be Visible.
        /// </summary>
        private ObservableCollection<Visibility> menuModelsVisibility;
        private ObservableCollection<MenuModel> menuModels;
        private IEventAggregator Aggregator;
        private MenuModel menuModel;
        private string managerPasswprd;
        /// <summary>
        /// The last dialog of each kind is kept so that a later selection or a click on the main
        /// window can close it.
        /// </summary>
        private SystemWindow? _SystemWindow;
        private InputPanelWindow? inputPanelWindow;
        private SaveWindow? _SaveWindow;

        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }
        public ObservableCollection<Visibility> MenuModelsVisibility
        {
            get { return menuModelsVisibility; }
            set { menuModelsVisibility = value; RaisePropertyChanged(nameof(MenuModelsVisibility)); }
        }
        public DelegateCommand<object> SelectedCommand { get; set; }
        public DelegateCommand MouseLeftButtonDownCommand { get; set; }
        public DelegateCommand EnterKeyPressedCommand { get; set; }
        public DelegateCommand WindowMouseDownCommand { get; set; }
        #region 字段属性
        /// <summary>
        /// 菜单集合
        /// </summary>
        public ObservableCollection<MenuModel> MenuModels
        {
            get { return menuModels; }
            set { menuModels = value; RaisePropertyChanged(nameof(MenuModels)); }
        }

        /// <summary>
        /// Select reads this property, not its argument, to choose between a page and a dialog, so
        /// it must already hold the chosen menu when SelectedCommand runs.
        /// </summary>
        public MenuModel MenuCurrentSelectModel
        {
            get { return menuModel; }
            set { menuModel = value; RaisePropertyChanged(nameof(MenuCurrentSelectModel)); }
        }

        public Visibility ManagerPasswprdVisibility
        {
            get { return managerPasswprdVisibility; }
            set { managerPasswprdVisibility = value; RaisePropertyChanged(nameof(ManagerPasswprdVisibility)); }
        }

        public string ManagerPasswprd
        {
            get { return managerPasswprd; }
            set { managerPasswprd = value; RaisePropertyChanged(nameof(ManagerPasswprd));}
        }
        #endregion


        public MainWindowViewModel(IEventAggregator eventAggregator, BlankApp.Service.ISoundCaptureSerive soundCaptureSerive)
        {
            // Eleven entries are needed because Select and Configure index this list directly by
            // Num, which runs up to 10.
            MenuModelsVisibility = new ObservableCollection<Visibility>() {
                Visibility.Hidden,
                Visibility.Hidden,
                Visibility.Hidden,
                Visibility.Hidden,
                Visibility.Hidden,
                Visibility.Hidden,
                Visibility.Hidden,
                Visibility.Hidden,
                Visibility.Hidden,
                Visibility.Hidden,
                Visibility.Hidden
            };
            MenuModels = new ObservableCollection<MenuModel>();
            Aggregator = eventAggregator;
            SelectedCommand = new DelegateCommand<object>(t => { Select(t); });
            MouseLeftButtonDownCommand = new DelegateCommand(MouseLeftButtonDown);
            // Dialog menus never update BeforeSelectModelStr, so closing a dialog here moves the
            // selection back to the last page that was shown.
            WindowMouseDownCommand = new DelegateCommand(() =>
            {
                if(inputPanelWindow != null && inputPanelWindow.IsVisible)
                {
                    inputPanelWindow.Close();
                    MenuCurrentSelectModel = MenuModels.FirstOrDefault(t => t.ModedulName.Contains(BeforeSelectModelStr));
                }
                if (_SystemWindow != null&& _SystemWindow.IsVisible)
                {
                    _SystemWindow.Close();
                    MenuCurrentSelectModel = MenuModels.FirstOrDefault(t => t.ModedulName.Contains(BeforeSelectModelStr));
                }
                if (_SaveWindow != null && _SaveWindow.IsVisible)
                {
                    _SaveWindow.Close();
                    MenuCurrentSelectModel = MenuModels.FirstOrDefault(t => t.ModedulName.Contains(BeforeSelectModelStr));
                }
            });
            // The typed manager password decides what the hidden page shows.
            EnterKeyPressedCommand = new DelegateCommand(() =>
            {
                GlobalParameter.Instance.HideModeString = ManagerPasswprd;
            });
            // Each CloseDialogEvent restores the last page selection whatever string it carries.
            eventAggregator.GetEvent<CloseDialogEvent>().Subscribe(CloseDialog);
            // The device's view flags, read at connect, show or hide the hidden and recording pages.
            DataHandler.FinishInitEvent += (s, e) =>
            {
                MenuModels.First(t => t.NameSpace == "HideView").Visibility = GlobalParameter.Instance.IsShowHiddenView == 1 ? Visibility.Visible : Visibility.Collapsed;
                MenuModels.First(t => t.NameSpace == "RecordingScoringView").Visibility = GlobalParameter.Instance.IsShowRecordingScoringView == 1 ? Visibility.Visible : Visibility.Collapsed;
            };
            // After a load, the open page is asked to refresh by republishing the current menu,
            // except while System is selected. This uses MenuCurrentSelectModel, which
            // CreateMenuBar sets.
            DataHandler.LoadFinishEvent += (s,e) =>
            {
                if (MenuCurrentSelectModel.ModedulName != "Setting")
                {
                     Aggregator.GetEvent<UpdateParametersEvent>().Publish(MenuCurrentSelectModel);
                }
               
            };
            
        }

        private void CloseDialog(string obj)
        {
            MenuCurrentSelectModel = MenuModels.FirstOrDefault(t => t.ModedulName.Contains(BeforeSelectModelStr));
        }
        /// <summary>
        /// Starts at construction time, so the first click only counts as a double click if it
        /// comes within 300 ms of startup.
        /// </summary>
        private DateTime lastClickTime = DateTime.Now;
        /// <summary>
        /// Holds the text of the last page choice and is matched with Contains. The default "Music"
        /// matches the first menu.
        /// </summary>
        public string BeforeSelectModelStr { get; private set; } = "Music";
        private Visibility managerPasswprdVisibility = Visibility.Hidden;

        /// <summary>
        /// 隐藏密码通道
        /// </summary>
        private void MouseLeftButtonDown()
        {
            // Clicks at 0 ms and 250 ms give 250 < 300 and show the field. Clicks at 0 ms and 400
            // ms do not. Nothing shown here hides the field again.
            if ((DateTime.Now - lastClickTime).TotalMilliseconds < 300)
            {
                ManagerPasswprdVisibility = Visibility.Visible;
            }
            lastClickTime = DateTime.Now;
        }

        /// <summary>
        /// Model选择
        /// </summary>
        /// <param name="model"></param>
        private void Select(object model)
        {
            // Any open dialog is closed first, so switching the menu never leaves a dialog behind.
            if (inputPanelWindow != null && inputPanelWindow.IsVisible)
            {
                inputPanelWindow.Close();
            }
            if (_SystemWindow != null && _SystemWindow.IsVisible)
            {
                _SystemWindow.Close();
            }
            if (_SaveWindow != null && _SaveWindow.IsVisible)
            {
                _SaveWindow.Close();
            }
            string option = model.ToString();
            // Menus with Num below 6 or above 8 are pages shown in the main window, and Aux (Num
            // 4) is matched by name as well. Menus with Num 6 to 8 fall through to the dialog
            // branches.
            if (MenuCurrentSelectModel.Num < 6 || MenuCurrentSelectModel.Num > 8 || option.Contains("Aux"))
            {
                if (option.Contains("Aux"))
                {
                    MenuCurrentSelectModel = MenuModels.FirstOrDefault(t => t.ModedulName.Contains("Aux"));
                }
                BeforeSelectModelStr = option;
                // Every slot is reset before the chosen slot is shown.
                for (int i = 0; i < MenuModelsVisibility.Count; i++)
                {
                    MenuModelsVisibility[i] = Visibility.Hidden;
                }
                // Help only shows its slot (Num 5) and returns without publishing
                // UpdateParametersEvent.
                if (option.Contains("Help"))
                {
                    MenuCurrentSelectModel = MenuModels.FirstOrDefault(t => t.ModedulName.Contains("Help"));
                    MenuModelsVisibility[MenuCurrentSelectModel.Num] = Visibility.Visible;
                    return;
                }
                else
                {
                    // For example, choosing SUB shows slot 3, the same slot as MAIN and C/S.
                    // Publishing the model with ModedulName "OUTPUT2" is what tells them apart.
                    MenuModelsVisibility[MenuCurrentSelectModel.Num] = Visibility.Visible;
                    Aggregator.GetEvent<UpdateParametersEvent>().Publish(MenuCurrentSelectModel);
                    return;
                }

            }

            // Each dialog branch creates a new window every time, with its view model resolved
            // from the container.
            if (MenuCurrentSelectModel.ModedulName.Contains("Source"))
            {
                inputPanelWindow = new InputPanelWindow(Aggregator)
                {
                    DataContext = App.DefaultContainer.Resolve<MugViewModel>()
                };
                inputPanelWindow.Show();
                return;
            }
            if (MenuCurrentSelectModel.ModedulName.Contains("Setting"))
            {
                _SystemWindow = new SystemWindow(Aggregator)
                {
                    DataContext = App.DefaultContainer.Resolve<SettingViewModel>()
                };
                // The menu is published before Show, so the System window's view model receives it
                // before the window appears.
                Aggregator.GetEvent<UpdateParametersEvent>().Publish(MenuCurrentSelectModel);
                _SystemWindow.Show();
                return;
            }
            if (MenuCurrentSelectModel.ModedulName.Contains("Save"))
            {
                _SaveWindow = new SaveWindow(Aggregator)
                {
                    DataContext = App.DefaultContainer.Resolve<SettingViewModel>()
                };
                Aggregator.GetEvent<UpdateParametersEvent>().Publish(MenuCurrentSelectModel);
                _SaveWindow.Show();
                return;
            }

        }
        #region 构建
        /// <summary>
        /// Fills the menu and then shows slot 0, which is Music. It must run after the constructor,
        /// because it uses the visibility list and Aggregator.
        /// </summary>
        public void Configure()
        {
            CreateMenuBar();
            MenuModelsVisibility[0] = Visibility.Visible;


        }


        private void CreateMenuBar()
        {
            // Num is the visibility slot for pages and the dialog marker for 6 and above. MAIN,
            // SUB and C/S share slot 3 and MainView and differ only by ModedulName.
            MenuModels.Add(new MenuModel { Num = 0, Title = "MUSIC", NameSpace = "MusicView", ModedulName = "Music" });
            MenuModels.Add(new MenuModel { Num = 1, Title = "MIC", NameSpace = "MICView", ModedulName = "MIC" });
            MenuModels.Add(new MenuModel { Num = 2, Title = "EFFECT", NameSpace = "EffectView", ModedulName = "Effect" });
            MenuModels.Add(new MenuModel { Num = 3, Title = "MAIN", NameSpace = "MainView", ModedulName = "OUTPUT1" });
            MenuModels.Add(new MenuModel { Num = 3, Title = "SUB", NameSpace = "MainView", ModedulName = "OUTPUT2" });
            MenuModels.Add(new MenuModel { Num = 3, Title = "C/S", NameSpace = "MainView", ModedulName = "OUTPUT3" });
            MenuModels.Add(new MenuModel { Num = 6, Title = "INPUT", NameSpace = "SourceView", ModedulName = "Source" });
            MenuModels.Add(new MenuModel { Num = 7, Title = "SYS", NameSpace = "SettingView", ModedulName = "Setting" });
            MenuModels.Add(new MenuModel { Num = 8, Title = "SAVE", NameSpace = "SettingView", ModedulName = "Save" });
            // The Aux and Help titles come from application resources. TryFindResource gives null
            // when the key is missing, so the title is then null.
            MenuModels.Add(new MenuModel { Num = 4, Title = Application.Current.TryFindResource("Aux") as string, NameSpace = "SettingView", ModedulName = "Aux" });
            MenuModels.Add(new MenuModel { Num = 5, Title = Application.Current.TryFindResource("Help") as string, NameSpace = "HelpView", ModedulName = "Help" });
            // The hidden and recording pages are listed only while the device reports them shown.
            MenuModels.Add(new MenuModel { Num = 9, Title = "HIDE", NameSpace = "HideView", ModedulName = "Hide", Visibility = Visibility.Collapsed });
            MenuModels.Add(new MenuModel { Num = 10, Title = "REC", NameSpace = "RecordingScoringView", ModedulName = "RecordingScoring", Visibility = Visibility.Collapsed });

            // Music becomes the starting selection and is published so its page loads its
            // parameters.
            MenuCurrentSelectModel = MenuModels[0];
            Aggregator.GetEvent<UpdateParametersEvent>().Publish(MenuCurrentSelectModel);
        }
        #endregion
    }
}
