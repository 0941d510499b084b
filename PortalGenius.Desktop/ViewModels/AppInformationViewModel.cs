/*
 * Gathers diagnostic details for the information view: the version, the operating system, the
 * install path, the log4net level and the log file paths. All of these except the logging level
 * are read once in the constructor; the level is reread from log4net.config on each access. The
 * update command is enabled only when a usable license exists and the versioning service reports a
 * newer desktop build; it opens the download page in the browser. A second command copies the
 * collected values to the clipboard as text.
 */
using System;
using System.IO;
using GalaSoft.MvvmLight.Messaging;
using log4net;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Xml.Linq;
using gardaNix.PortalGenius.Desktop.Messages;
using gardaNix.PortalGenius.Licensing;
using gardaNix.PortalGenius.Library;
using gardaNix.PortalGenius.Library.Services;
using gardaNix.PortalGenius.Versioning;

namespace gardaNix.PortalGenius.Desktop.ViewModels
{
    class AppInformationViewModel : MvxViewModel
    {
        private string _versionInformation;
        private string _windowsInformation;
        private string _logFile;
        private string _errorLogFile;
        private string _fileVersion;
        private bool _isInBeta;
        private const string DownloadsUrl = "https://www.product-website.example/nl/product-features/";
        /// <summary>
        /// Computed once in the constructor; CanUpdate returns this value instead of asking the
        /// versioning service again.
        /// </summary>
        private readonly bool _canUpdate;
        /// <summary>
        /// The commands are created first. RaiseCanExecuteChanged runs only after _canUpdate is
        /// set, so bound controls query CanUpdate again and get the final value.
        /// </summary>
        internal AppInformationViewModel(IVersioningService versioningService)
        {
            CopyInformationToClipboardCommand = new MvxCommand( CopyInformationToClipboard);
            UpdateCommand = new MvxCommand(Update, CanUpdate);
            SetLogFiles();
            SetVersionInformation();
            _canUpdate = CheckIfCanUpdate(versioningService);
            UpdateCommand.RaiseCanExecuteChanged();
        }

        private bool CheckIfCanUpdate(IVersioningService versioningService)
        {
            var license = new LocalLicenseService().GetLicense();
#pragma warning disable CS8602
            // A license for offline usage does not qualify, even if it has not expired. Without a
            // qualifying license, the && stops evaluation and the versioning service is never
            // asked.
            var hasValidLicense = license != null && license.IsNotExpired && !license.OfflineUsage;
#pragma warning restore CS8602
            var canUpdate = hasValidLicense &&
                            versioningService.NewerVersionAvailable(PortalGeniusComponent.Desktop);
            return canUpdate;
        }

        /// <summary>
        /// App, MainWindow's hosted AppInformation and the splash setup all construct the view
        /// model this way, so each of them runs the update check against the real versioning
        /// service.
        /// </summary>
        public AppInformationViewModel() : this(new VersioningService(new ixlaNiaAdministrationPortal()))
        {
        }

        /// <summary>
        /// Each query of CanExecute while an update is available broadcasts
        /// PortalGeniusUpdateAvailable again.
        /// </summary>
        private bool CanUpdate()
        {
            if (_canUpdate)
            {
                Messenger.Default.Send(new PortalGeniusUpdateAvailable());
            }

            return _canUpdate;
        }

        private void Update()
        {
            Extensions.OpenInBrowser(new Uri(DownloadsUrl));
        }

        public MvxCommand CopyInformationToClipboardCommand { get; }
        public MvxCommand UpdateCommand { get; }

        public bool IsInBeta
        {
            get => _isInBeta;
            set => SetProperty(ref _isInBeta, value);
        }
        public string ErrorLogFile
        {
            get => _errorLogFile;
            set => SetProperty(ref _errorLogFile, value);
        }

        /// <summary>
        /// Directory of the executing assembly; LoggingLevel looks for log4net.config there.
        /// </summary>
        public string InstallationPath => Extensions.DirectoryOfAssembly(Assembly.GetExecutingAssembly());
        public string LogFile {
            get => _logFile;
            set => SetProperty(ref _logFile, value);
        }

        /// <summary>
        /// Reads the value attribute of the level element under root. A missing file gives unknown.
        /// A missing element or attribute throws, and the catch also turns that into unknown.
        /// Example: a root whose level has value DEBUG yields DEBUG.
        /// </summary>
        public string LoggingLevel
        {
            get
            {
                var configFile = Path.Combine(InstallationPath, "log4net.config");
                if (!File.Exists(configFile))
                {
                    return "unknown";
                }

                string logLevel;
                try
                {
                    logLevel = XElement.Load(configFile).Element("root").Element("level").Attribute("value").Value;
                }
                catch
                {
                    logLevel = "unknown";
                }

                return logLevel;
            }
        }

        public string VersionInformation
        {
            get => _versionInformation;
            set => SetProperty(ref _versionInformation, value);
        }

        public string FileVersion
        {
            get => _fileVersion;
            set => SetProperty(ref _fileVersion, value);
        }
        public string WindowsInformation
        {
            get => _windowsInformation;
            set => SetProperty(ref _windowsInformation, value);
        }

        /// <summary>
        /// Writes one labelled line per value. LoggingLevel is read afresh here; the other values
        /// are those stored at construction.
        /// </summary>
        private void CopyInformationToClipboard()
        {
            var stringBuilder = new StringBuilder();
            stringBuilder.AppendLine("Example Vendor Portal Genius application information");
            stringBuilder.AppendLine($"version: {VersionInformation}");
            stringBuilder.AppendLine($"operating system: {WindowsInformation}");
            stringBuilder.AppendLine($"installation path: {InstallationPath}");
            stringBuilder.AppendLine($"logging level: {LoggingLevel}");
            stringBuilder.AppendLine($"log file: {LogFile}");
            stringBuilder.AppendLine($"error log file: {ErrorLogFile}");
            Clipboard.SetText(stringBuilder.ToString());
        }

        private void SetLogFiles()
        {
            // Only appenders whose exact type is FileAppender or RollingFileAppender are taken.
            // The cast below works for both because RollingFileAppender derives from FileAppender.
            foreach (var appender in LogManager.GetLogger(typeof(AppInformationViewModel)).Logger.Repository.GetAppenders())
            {
                var type = appender.GetType();
                if (type.Equals(typeof(log4net.Appender.FileAppender)) || type.Equals(typeof(log4net.Appender.RollingFileAppender)))
                {
                    var fileAppender = (log4net.Appender.FileAppender) appender;
                    // Matches the appender names used in log4net.config; if no appender has one of
                    // these names, that property stays null.
                    switch (fileAppender.Name)
                    {
                        case "logfile":
                            LogFile = fileAppender.File;
                            break;
                        case "errorinformation":
                            ErrorLogFile = fileAppender.File;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Copies three fields from a single VersionService result, the same source App logs at
        /// startup.
        /// </summary>
        private void SetVersionInformation()
        {
            var versionInformation = new VersionService().GetVersionInformation();
            VersionInformation = versionInformation.VersionInformation;
            FileVersion = versionInformation.FileVersion;
            WindowsInformation = versionInformation.WindowsInformation;
        }
    }
}
