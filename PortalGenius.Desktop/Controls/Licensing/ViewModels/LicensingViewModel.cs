/*
 * Holds the license state for the licensing view. On construction, and again after a license file
 * is chosen, it reads the license from an ILicenseService and discards the stored copy if the
 * license is missing or expired. It then publishes a PortalGeniusLicenseLoginStatusChanged message
 * through the MvvmLight default messenger. Logging out removes the stored license and publishes
 * the same message. After every state change, the trial-request command's availability is
 * re-evaluated. The file picker, message box and trial-request dialog all go through an
 * MvvmDialogs DialogService.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using log4net;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MvvmDialogs;
using MvvmDialogs.FrameworkDialogs.MessageBox;
using MvvmDialogs.FrameworkDialogs.OpenFile;
using gardaNix.PortalGenius.Desktop.Controls.Licensing.Messages;
using gardaNix.PortalGenius.Licensing;

namespace gardaNix.PortalGenius.Desktop.Controls.Licensing.ViewModels
{
    class LicensingViewModel : MvxViewModel
    {
        private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public MvxCommand RequestTrialLicenseCommand { get; }
        public MvxCommand LogoutCommand { get; }
        public MvxCommand LogonCommand { get; }
        private bool _isLicensed;
        public bool IsLicensed { get => _isLicensed; set => SetProperty(ref _isLicensed, value); }
        private PortalGeniusLicense _license;
        /// <summary>
        /// Setting License also sets the portal count from the analyzer license. A null license or
        /// a null AnalyzerLicense gives 0.
        /// </summary>
        public PortalGeniusLicense License { get => _license; set { SetProperty(ref _license, value); NumberOfPortalsAllowed = value?.AnalyzerLicense?.NumberOfAllowedPortals ?? 0; } }
        private readonly IDialogService _dialogService;
        private readonly ILicenseService _localLicenseService;
        private int _numberOfPortalsAllowed;
        public int NumberOfPortalsAllowed { get => _numberOfPortalsAllowed; set => SetProperty(ref _numberOfPortalsAllowed, value); }
        private bool _dummyProjectsAllowed;
        public bool DummyProjectsAllowed { get => _dummyProjectsAllowed; set => SetProperty(ref _dummyProjectsAllowed, value); }
        private bool _isDebugEnabled;
        public bool IsDebugEnabled { get => _isDebugEnabled; set => SetProperty(ref _isDebugEnabled, value); }

        /// <summary>
        /// The commands are created before SetLicenseStatus runs because it ends by calling
        /// RaiseCanExecuteChanged on the trial command. The service is assigned before that call
        /// because SetLicenseStatus reads the license from it.
        /// </summary>
        internal LicensingViewModel(ILicenseService localLicenseService)
        {
            _dialogService = new DialogService();
            RequestTrialLicenseCommand = new MvxCommand(RequestTrialLicenseForPortalGenius, CanRequestTrialLicenseForPortalGenius);
            LogonCommand = new MvxCommand(LoadLicenseFile);
            LogoutCommand = new MvxCommand(LogoutForLicensePortalGenius);
            _localLicenseService = localLicenseService;
            SetLicenseStatus();
        }

        /// <summary>
        /// A trial can be requested with no license or with an expired one. It can never be
        /// requested while an offline-usage license is held, expired or not.
        /// </summary>
        private bool CanRequestTrialLicenseForPortalGenius()
        {
            if (License is null) return true;
            if (License.OfflineUsage) return false;
            return !License.IsNotExpired;
        }

        private void LoadLicenseFile()
        {
            var saveFileDialogSettings = new OpenFileDialogSettings
            {
                Title = "select Portal Genius license file",
                Filter = "Portal Genius license file|*.pglicense",
                InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments)
            };

            // The dialog returns a nullable bool, and only an explicit true, meaning a file was
            // picked, goes on. Cancelling yields false or null.
            var result = _dialogService.ShowOpenFileDialog(this, saveFileDialogSettings);

            if (result != null && result.Value)
            {
                var file = saveFileDialogSettings.FileName;
                // The chosen path goes to the service, and the license is then re-read with
                // showMessageBox set to true. A file that gives an expired or missing license is
                // therefore removed again and reported in a message box.
                _localLicenseService.SetLicense(file);
                SetLicenseStatus(true);
            }
        }

        /// <summary>
        /// Used by the Licensing control, which creates the view model without arguments.
        /// </summary>
        internal LicensingViewModel() : this(new LocalLicenseService())
        {

        }

        private void LogoutForLicensePortalGenius()
        {
            _localLicenseService.RemoveLicense();
            IsLicensed = false;
            License = null;
            // Unlike the message sent from SetLicenseStatus, this one leaves LicenseIsExpiring at
            // its default of false.
            Messenger.Default.Send(new PortalGeniusLicenseLoginStatusChanged { IsSignedIn = IsLicensed });
            // License is now null, which makes a trial request possible again.
            RequestTrialLicenseCommand.RaiseCanExecuteChanged();
        }

        private void RequestTrialLicenseForPortalGenius()
        {
            // Each request opens with a fresh view model, so text entered earlier is not kept.
            var viewModel = new RequestTrialLicenseViewModel();
            _dialogService.ShowCustomDialog<RequestTrialLicenseDialog>(this, viewModel);
        }
        private void SetLicenseStatus(bool showMessageBox = false)
        {
            var license = _localLicenseService.GetLicense();
            // License is assigned before the expiry check. An expired license therefore stays in
            // License, keeping its portal count, while IsLicensed becomes false and the stored
            // copy is removed. CanRequestTrialLicenseForPortalGenius reads that expired license.
            License = license;

            // A null license also takes the else branch: it is logged as expired, RemoveLicense is
            // called, and the expired box can appear.
            if (license != null && license.IsNotExpired)
            {
                license.SetStatus();
                IsLicensed = true;                
            }
            else
            {
                _log.Warn("license is expired");
                _localLicenseService.RemoveLicense();
                IsLicensed = false;
                // Only the file-load path passes true, so the call from the constructor never
                // shows this box.
                if (showMessageBox)
                {
                    var msgBoxSettings = new MessageBoxSettings
                    {
                        Button = MessageBoxButton.OK,
                        Caption = "license information",
                        Icon = MessageBoxImage.Warning,
                        MessageBoxText = "license expired"
                    };
                    _dialogService.ShowMessageBox(this, msgBoxSettings);
                }
            }

            var messageType = new PortalGeniusLicenseLoginStatusChanged
            {
                IsSignedIn = IsLicensed,
                LicenseIsExpiring = license?.IsExpiring ?? false
            };

            Messenger.Default.Send(messageType);
            RequestTrialLicenseCommand.RaiseCanExecuteChanged();
        }
    }
}
