/*
 * Starts the program: the log beside the executable, the handlers of unhandled exceptions, the
 * saved language, the container with the shared services and page view models, and the main window
 * with MainWindowViewModel, whose menu is built once the window and its pages exist.
 */
using BlankApp.Common;
using BlankApp.Properties;
using BlankApp.Service;
using BlankApp.ViewModels;
using BlankApp.Views;
using NLog;
using Prism.DryIoc;
using Prism.Ioc;
using System;
using System.IO;
using System.Windows;

[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

namespace BlankApp
{
    public partial class App : PrismApplication
    {
        public static Logger logger;
        public static IContainerProvider DefaultContainer;

        protected override void OnStartup(StartupEventArgs e)
        {
            // Preset files are read and written relative to the executable's folder.
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            LogManager.Setup().LoadConfiguration(builder => builder.ForLogger().WriteToFile(AppDomain.CurrentDomain.BaseDirectory + "logs/${shortdate}.log"));
            logger = LogManager.GetCurrentClassLogger();
            DispatcherUnhandledException += AppExceptionHandler.OnDispatcherUnhandledException;
            AppDomain.CurrentDomain.UnhandledException += AppExceptionHandler.OnDomainUnhandledException;
            // Spectrum switches and language are kept for the next start as soon as they change.
            Settings.Default.PropertyChanged += (s, args) => Settings.Default.Save();
            UpdateLanguage();
            base.OnStartup(e);
        }

        /// <summary>
        /// One shared instance of the capture and of each page view model, so that every page,
        /// dialog and the main window work on the same one.
        /// </summary>
        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterSingleton<ISoundCaptureSerive, SoundCaptureSerive>();
            containerRegistry.RegisterSingleton<MugViewModel>();
            containerRegistry.RegisterSingleton<DSEEViewModel>();
            containerRegistry.RegisterSingleton<MicViewModel>();
            containerRegistry.RegisterSingleton<EffectViewModel>();
            containerRegistry.RegisterSingleton<MainViewModel>();
            containerRegistry.RegisterSingleton<SettingViewModel>();
            containerRegistry.RegisterSingleton<HideViewModel>();
            containerRegistry.RegisterSingleton<RecordingScoringViewModel>();
        }

        protected override Window CreateShell()
        {
            DefaultContainer = Container;
            MainWindow shell = Container.Resolve<MainWindow>();
            shell.DataContext = Container.Resolve<MainWindowViewModel>();
            return shell;
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();
            ((IConfigureService)MainWindow.DataContext).Configure();
        }

        /// <summary>
        /// Loads the texts of the language NLogConfig.Lang names: 0 Chinese, otherwise English.
        /// </summary>
        public static void UpdateLanguage()
        {
            Current.Resources.MergedDictionaries.Clear();
            Current.Resources.MergedDictionaries.Add(new ResourceDictionary
            {
                Source = new Uri(NLogConfig.Lang == 0 ? "Lang/zh-CN.xaml" : "Lang/en-US.xaml", UriKind.Relative),
            });
        }
    }
}
