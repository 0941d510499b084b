/*
 * Drives the refresh command for the current project. It reloads the stored project and decrypts
 * its refresh token. When the token has expired, it logs in again, as OAuth2 for ArcGIS Online or
 * with a password dialog for Enterprise. After a successful login as the project's own user, it
 * stores the new token and opens the load-project dialog. Only when that dialog is confirmed is
 * the content read again and announced through the messenger, so that other views reload.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using log4net;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MvvmDialogs;
using MvvmDialogs.FrameworkDialogs.MessageBox;
using gardaNix.PortalGenius.ArcGIS;
using gardaNix.PortalGenius.Database.Domain;
using gardaNix.PortalGenius.DataServices;
using gardaNix.PortalGenius.Desktop.Controls.Authentication;
using gardaNix.PortalGenius.Desktop.Controls.Authentication.ArcGIS;
using gardaNix.PortalGenius.Desktop.Controls.Authentication.Services;
using gardaNix.PortalGenius.Desktop.Controls.Authentication.ViewModel;
using gardaNix.PortalGenius.Desktop.Controls.Project;
using gardaNix.PortalGenius.Desktop.Controls.Project.ViewModels;
using gardaNix.PortalGenius.Domain;
using gardaNix.PortalGenius.Domain.ArcGIS;
using gardaNix.PortalGenius.Content;
using gardaNix.PortalGenius.Library.Services;
using GalaSoft.MvvmLight.Messaging;
using gardaNix.PortalGenius.Desktop.Messages;

namespace gardaNix.PortalGenius.Desktop.Controls.Menu.Analyzer.ViewModels
{
    internal class DataViewModel : MvxViewModel
    {
        private readonly IProjectService _projectService;
        private readonly IPortalDataService _portalDataService;
        private readonly IDialogService _dialogService;
        private static readonly ILog _log  = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private PortalGeniusProject _project;

        public MvxAsyncCommand RefreshDataCommand { get; }

        /// <summary>
        /// The dialog service is created here, not injected, so message boxes and dialogs always
        /// use the default MvvmDialogs implementation.
        /// </summary>
        public DataViewModel(IProjectService projectService, IPortalDataService portalDataService)
        { 
            _projectService = projectService;
            _portalDataService = portalDataService;
            _dialogService = new DialogService();
            RefreshDataCommand = new MvxAsyncCommand(SyncPortalData);
        }

        public PortalGeniusProject Project
        {
            get => _project;
            set => SetProperty(ref _project, value);
        }

        /// <summary>
        /// Project must be set before the command runs, since its Id selects which stored project
        /// to reload. The changes below are made to the reloaded copy and handed to the load
        /// dialog.
        /// </summary>
        private async Task SyncPortalData()
        {
            var project = _projectService.LoadProject(Project.Id);
            project.LastLogin = PortalGeniusProject.DefaultLoginDate;
            if (project.RefreshToken != null)
            {
                // The stored token is encrypted and is decrypted before its length is checked or
                // it is sent to the portal.
                project.RefreshToken = EncryptionHelper.DecryptString(project.RefreshToken);
                _log.Debug($"refresh token length = {project.RefreshToken.Length}");
                // A decrypted token longer than 1000 characters has its timestamp reset to
                // DateTime.MinValue, the earliest possible date, before the expiry check below.
                if (project.RefreshToken?.Length > 1000)
                {
                    project.RefreshTokenDateTime = DateTime.MinValue;
                }
            }
           
            // While the token has not expired, no login happens and control goes straight to the
            // load dialog.
            if (project.RefreshTokenExpired)
            {
                var loginResult = await GetLoginResult(project);

                // The login must be for the same user name as the project (both null for an
                // anonymous project), so the data is not refreshed under a different account.
                var userIsEqual = Equals(project.UserName, loginResult.Username);
                // ArcGIS Online keeps a refresh token stamped with the current time, while
                // Enterprise keeps an access token. A portal of any other type updates neither
                // token.
                if (loginResult.SuccessfullLogin && userIsEqual)
                {
                    if (project.ArcGisPortal.ArcGISPortalType == ArcGISPortalType.ArcGISOnline)
                    {
                        project.RefreshToken = loginResult.RefreshToken;
                        project.RefreshTokenDateTime =  DateTime.Now;
                    }

                    if (project.ArcGisPortal.ArcGISPortalType == ArcGISPortalType.ArcGISEnterprise)
                    {
                        project.AccessToken = loginResult.AccessToken;
                    }
                    project.LastLogin = PortalGeniusProject.DefaultLoginDate;
                }
                else
                {
                    // A failed login or a different user name stops the sync here, without opening
                    // the load dialog.
                    var settings = new MessageBoxSettings
                    {
                        Caption = "Error",
                        MessageBoxText = "login for synchronisation failed, possible cause is different username than defined in project, wrong password or disconnected portal",
                        Icon = MessageBoxImage.Error
                    };
                    _dialogService.ShowMessageBox(this, settings);
                    return;
                }
            }

            var viewModel = new LoadProjectDialogViewModel(_projectService, _portalDataService)
            {
                Window = _dialogService,
                ProjectToLoad = project
            };
            var result = _dialogService.ShowCustomDialog<LoadProjectDialog>(this, viewModel);
            // A null dialog result, meaning the dialog closed without a result, counts as a cancel
            // just like false.
            if (result.HasValue && result == true)
            {
                await LoadContent();
            }
    }

        /// <summary>
        /// Builds the authentication data for the project's portal type and logs in. An Enterprise
        /// user who cancels the password dialog, or a portal of any other type, gets a
        /// default-constructed result, which the caller judges by its SuccessfullLogin flag.
        /// </summary>
        private async Task<ArcGISPortalLoginResult> GetLoginResult(DatabaseProject project)
        {
            var authenticationInformation = new AuthenticationInformation(null)
            {
                PortalGeniusPortal = project.ArcGisPortal
            };

            switch (project.ArcGisPortal.ArcGISPortalType)
            {
                case ArcGISPortalType.ArcGISOnline:
                    authenticationInformation.Method = AuthenticationMethod.OAuth2;
                    // Online logins reuse the stored refresh token, so no dialog is shown. The
                    // anonymous flag is taken from the project.
                    authenticationInformation.RefreshToken = project.RefreshToken;
                    authenticationInformation.LoginAnonymous = project.IsAnonymousLogin;
                    return await PortalLoginService.LoginToPortal(authenticationInformation);

                case ArcGISPortalType.ArcGISEnterprise:
                    var viewModel = new EnterPasswordViewModel
                    {
                        Window = _dialogService,
                        UserName = project.UserName
                    };
                    // Enterprise needs the password each time, so the user is asked for it, with
                    // the project's user name filled in.
                    var dialogResult = _dialogService.ShowCustomDialog<EnterPasswordDialog>(this, viewModel);
                    if (dialogResult.HasValue && dialogResult == true)
                    {
                        authenticationInformation.Method = AuthenticationMethod.BasicAuthentication;
                        authenticationInformation.LoginAnonymous = false;
                        authenticationInformation.UserName = project.UserName;
                        authenticationInformation.Password = viewModel.Password;
                        return await PortalLoginService.LoginToPortal(authenticationInformation);
                    }
                    break;
            }
            return new ArcGISPortalLoginResult();
        }

        /// <summary>
        /// Reads the project content again by the bound Project's Id rather than from the reloaded
        /// copy.
        /// </summary>
        private async Task LoadContent(bool userIsEqual = true)
        {
            var reader = new ContentReader(_projectService, _portalDataService);
            var project = await reader.ReadData(Project.Id);
            if (!userIsEqual)
            {
                project.Notifications.Add(new Notification
                {
                    Message =
                        "login for synchronisation failed, possible cause is different username than defined in project, wrong password or disconnected portal",
                    Type = NotificationType.Error
                });
            }
            // A null read result ends here, so no load or update messages are sent.
            if (project == null)
            {
                return;
            }
            // ProjectLoadedMessage is sent before PortalDataUpdateMessage, so listeners receive
            // the new project before the general data update.
            Messenger.Default.Send(new ProjectLoadedMessage { Project = project });
            Messenger.Default.Send(new PortalDataUpdateMessage());
        }
    }
}
