/*
 * Starts the program either as a WPF window or as a command-line tool, depending on how many
 * arguments follow the executable name. Main first loads log4net settings from log4net.config
 * beside the assembly. With no arguments it builds App, whose constructor registers the Syncfusion
 * license, logs version and settings, hooks the exception events and registers services; it then
 * shows a splash screen and later the main window. With arguments it never builds App: it
 * registers the same services itself and hands the arguments to CommandLineParser verbs. Either
 * way the local database is migrated and placed in the MvvmCross container before the rest of the
 * program starts.
 */
using log4net;
using log4net.Config;
using System.IO;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using CommandLine;
using System.Threading;
using gardaNix.PortalGenius.Desktop.CommandLine;
using gardaNix.PortalGenius.Database;
using gardaNix.PortalGenius.Desktop.Controls.Settings;
using gardaNix.PortalGenius.Desktop.ViewModels;
using MvvmCross.IoC;
using Microsoft.EntityFrameworkCore;
using gardaNix.Library;
using gardaNix.PortalGenius.DataServices;
using MvvmCross;
using gardaNix.PortalGenius.Library.Services;
using gardaNix.PortalGenius.Licensing;
using Syncfusion.Licensing;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace gardaNix.PortalGenius.Desktop
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// One logger for App, named after the class; the constructor, OnExit and the exception
        /// handler write through it.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public App()
        {
			//***IMPORTANT : Please don't share the license key in any public platforms***
		//***IMPORTANT : Please don't share the license key in any public platforms***
		SyncfusionLicenseProvider.RegisterLicense("YOUR-SYNCFUSION-LICENSE-KEY");
            // Logged near the start so the build details are recorded before the window does
            // anything else.
            var versionInformation = new VersionService().GetVersionInformation();
            _log.Info(versionInformation);
            var result = string.Empty;
            // ValidateLicense reports through result why the registered key was or was not
            // accepted; both values are only logged, and startup continues either way.
            var isLicenseValid = SyncfusionLicenseProvider.ValidateLicense(Platform.WPF, out result);
            _log.Debug($"UI license is correct: {isLicenseValid}");
            _log.Debug($"UI license: {result}");
            _log.LogApplicationSettings();
            // These hooks cover exceptions from any thread, from the UI dispatcher (through two
            // routes) and from faulted tasks whose exception was never observed; each one passes
            // the exception to LogUnhandledException.
            AppDomain.CurrentDomain.UnhandledException += (s, ex) =>
                LogUnhandledException((Exception)ex.ExceptionObject, "AppDomain.CurrentDomain.UnhandledException");
            Dispatcher.UnhandledException += (s, ex) => LogUnhandledException(ex.Exception, "Dispatcher.UnhandledException");
            Current.DispatcherUnhandledException +=
                (s, ex) => LogUnhandledException(ex.Exception, "Current.DispatcherUnhandledException");
            TaskScheduler.UnobservedTaskException +=
                (s, ex) => LogUnhandledException(ex.Exception, "TaskScheduler.UnobservedTaskException");
            // The windowed path registers services here; Main calls RegisterServices directly on
            // the command-line paths, where no App is built.
            RegisterServices();
        }

        /// <summary>
        /// The database, the raw data store and the proxy settings in the container; the command-line verbs need them too.
        /// </summary>
        private static void RegisterServices()
        {
            // Migrate applies any pending EF Core migrations, creating the database if it does not
            // exist, so the schema is current before the instance is shared as a singleton.
            var database = new PortalGeniusLocalDatabase();
            database.Database.Migrate();
            IPortalGeniusLocalDatabase portalGeniusLocalDatabase = database;
            IPortalDataService portalDataService = new LocalDiskPortalDataService();
            // Creates the container behind Mvx.IoCProvider; the two registrations below depend on
            // it existing.
            MvxIoCProvider.Initialize(null);
            Mvx.IoCProvider.RegisterSingleton<IPortalGeniusLocalDatabase> (portalGeniusLocalDatabase);
            Mvx.IoCProvider.RegisterSingleton<IPortalDataService> (portalDataService);
            ProxyInformationHelper.SetProxyInformation();
        }

        /// <summary>
        /// Logs the application's exit code when the windowed application ends.
        /// </summary>
        protected override void OnExit(ExitEventArgs e)
        {
            _log.Info(e.ApplicationExitCode.ToString());
        }

        /// <summary>
        /// Shared target of the exception hooks: it logs the exception at error level and ends the
        /// WPF application.
        /// </summary>
        private void LogUnhandledException(Exception exception, string @event)
        {
            _log.Error("error", exception);
            Shutdown();
        }
        /// <summary>
        /// WPF windows and the clipboard need the entry thread to be in a single-threaded
        /// apartment.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            // The window and the command-line verbs log through log4net.config next to the program.
            XmlConfigurator.Configure(new FileInfo(Path.Combine(Extensions.DirectoryOfAssembly(Assembly.GetExecutingAssembly()), "log4net.config")));
            // MapResult calls this when the arguments match no verb or are malformed; it writes
            // only to the debug output, and its return value is discarded.
            static int HandleParseError(IEnumerable<Error> errors)
            {
                Debug.WriteLine("Parse error");
                return 0;
            }
            var nOptions =
                System.Environment.GetCommandLineArgs().Length - 1; // the first is the filename of the executable
            switch (nOptions)
            {
                case 0:
                {
                    var application = new App();

                    // Loads the resources declared in App.xaml before any window is created.
                    application.InitializeComponent();
                    
                    var splashScreen = new SplashScreen();
                    // The beta flag comes from a temporary AppInformationViewModel, whose
                    // constructor also reads the log appenders, the version details and the
                    // license.
                    splashScreen.IsInBeta = new AppInformationViewModel().IsInBeta;
                    splashScreen.Show();
                    // The background task only waits. The window itself is built on the UI thread
                    // through Dispatcher.Invoke, because WPF objects must be created on the
                    // dispatcher's thread. Invoke blocks until Run below starts processing the
                    // dispatcher queue.
                    Task.Run(() =>
                    {
                        //Minimum time to show splash screen
                        Thread.Sleep(500);
                        application.Dispatcher.Invoke(() =>
                        {
                            // WPF makes the first window created, here the splash, the MainWindow
                            // unless it is set explicitly.
                            var window = new MainWindow();
                            application.MainWindow = window;
                            window.Show();
                            // The splash closes only after the main window is shown. This keeps a
                            // window open throughout, so the default shut-down-on-last-window mode
                            // does not end the program.
                            splashScreen.Close();
                        });
                    });

                    // Run keeps the entry thread in the dispatcher loop until the application
                    // shuts down.
                    application.Run();
                    break;
                }
                // A single argument can only select the ListProjectIds verb. Any other word is
                // passed to HandleParseError.
                case 1:
                    RegisterServices();
                    global::CommandLine.Parser.Default.ParseArguments<ListProjectIds>(System.Environment.GetCommandLineArgs().Skip(1))
                        .MapResult((ListProjectIds options) => options.Execute(), HandleParseError);
                    break;
                // Two or more arguments can select either verb. Skip(1) drops the executable path,
                // so the verb name comes first.
                default:
                    RegisterServices();
                    global::CommandLine.Parser.Default.ParseArguments<ListProjectIds, CommandLine.Export>(System.Environment.GetCommandLineArgs().Skip(1))
                        .MapResult((ListProjectIds options) => options.Execute(), (CommandLine.Export options) => options.Execute(), HandleParseError);
                    break;
            }
        }
    }
}
