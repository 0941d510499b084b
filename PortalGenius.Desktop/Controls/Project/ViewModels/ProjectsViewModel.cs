/*
 * Lists the stored projects and drives creating, editing, deleting and opening them. The list is
 * rebuilt from the project service whenever a portal-registration, portal-data or new-project
 * message arrives or a dialog reports success, and each rebuild clears the selection. The view
 * triggers delete and open by setting the DeleteProject and OpenProject booleans to true. Opening
 * clears grid filters, decrypts the stored refresh token, may log in to the portal again, then
 * shows a load dialog and a database-load dialog before broadcasting the loaded project.
 * ProjectIsLoading stays true from the start of an open until it finishes, is declined or fails.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;
using log4net;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MvvmDialogs;
using MvvmDialogs.FrameworkDialogs.MessageBox;
using gardaNix.PortalGenius.ArcGIS;
using gardaNix.PortalGenius.Database;
using gardaNix.PortalGenius.DataServices;
using gardaNix.PortalGenius.Database.Domain;
using gardaNix.PortalGenius.Desktop.Controls.Authentication;
using gardaNix.PortalGenius.Desktop.Controls.Authentication.ArcGIS;
using gardaNix.PortalGenius.Desktop.Controls.Authentication.Services;
using gardaNix.PortalGenius.Desktop.Controls.Authentication.ViewModel;
using gardaNix.PortalGenius.Desktop.Domain;
using gardaNix.PortalGenius.Desktop.Messages;
using gardaNix.PortalGenius.Domain;
using gardaNix.PortalGenius.Library.Services;

namespace gardaNix.PortalGenius.Desktop.Controls.Project.ViewModels
{
    internal class ProjectsViewModel : MvxViewModel
    {
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private readonly IProjectService _projectService;
        private readonly IPortalService _portalService;
        private readonly IPortalDataService _portalDataService;
        private readonly IDialogService _dialogService;

        private ObservableCollection<DatabaseProject> _projects;
        private DatabaseProject _selectedProject;
        private bool _projectIsLoading;
        private bool _portalsAvailable;
        private bool _canCreateDummyProjects;
        private string _openProjectText;
        /// <summary>
        /// Its value is copied into OpenProjectText on each selection change; a null selection
        /// clears the text instead.
        /// </summary>
        public string OpenProjectAgainText;

        /// <summary>
        /// Default wiring: the project and portal services share the given database. The internal
        /// constructor lets other service implementations be passed in.
        /// </summary>
        public ProjectsViewModel(IPortalGeniusLocalDatabase database) : this(
            new LocalDiskPortalDataService(), new LocalDatabaseProjectService(database, new VersionService()),
            new LocalDatabasePortalService(database), new DialogService())
        {
        }

        internal ProjectsViewModel(IPortalDataService portalDataService, IProjectService projectService,
            IPortalService portalService, IDialogService dialogService)
        {
            // All three message types lead to the same list rebuild.
            Messenger.Default.Register<PortalRegistrationChangedMessage>(this, PortalsAreUpdated);
            Messenger.Default.Register<PortalDataUpdateMessage>(this, ProjectUpdated);
            Messenger.Default.Register<NewProjectCreatedMessage>(this, UpdateProjects);
            _projectService = projectService;
            _portalDataService = portalDataService;
            _portalService = portalService;
            _dialogService = dialogService;

            AddProjectCommand = new MvxCommand(AddNewProject);
            // Enabled only while CanCreateDummyProjects is true; that property's setter raises
            // CanExecuteChanged so the command's state follows.
            AddDummyProjectCommand = new MvxCommand(AddNewDummyProject, () => CanCreateDummyProjects);
            EditProjectCommand = new MvxCommand<DatabaseProject>(EditProject);
            // Fills Projects and PortalsAvailable before the view first reads them.
            UpdateProjects();
        }

        private void EditProject(DatabaseProject project)
        {
            var viewModel = new EditProjectDialogViewModel(_projectService)
            {
                Window = _dialogService,
                ProjectToEdit = project
            };
            var result = _dialogService.ShowCustomDialog<EditProjectDialog>(this, viewModel);
            // A null or false dialog result means the edit was cancelled, so the list is left as
            // it is; on success the portal-data handler is reused to rebuild it.
            if (result.HasValue && result.Value)
            {
                ProjectUpdated(new PortalDataUpdateMessage());
            }
        }

        private void PortalsAreUpdated(PortalRegistrationChangedMessage obj)
        {
            UpdateProjects();
        }

        private void ProjectUpdated(PortalDataUpdateMessage obj)
        {
            UpdateProjects();
        }

        private void UpdateProjects(NewProjectCreatedMessage obj)
        {
            UpdateProjects();
        }

        private void UpdateProjects()
        {
            // Selection is cleared on every rebuild so it never points at an item outside the new
            // collection; this also sets OpenProjectText to null.
            SelectedProject = null;
            var projects = _projectService.Projects;
            Projects = new ObservableCollection<DatabaseProject>(projects);
            PortalsAvailable = _portalService.PortalRegistrations.Any();
       }

        public MvxCommand AddProjectCommand { get; }

        public MvxCommand AddDummyProjectCommand { get; }

        public MvxCommand<DatabaseProject> EditProjectCommand { get; }
        public DatabaseProject SelectedProject
        {
            get { return _selectedProject; }
            set { SetProperty(ref _selectedProject, value);
                // The text is set first and then overwritten with null when nothing is selected,
                // so a null selection always leaves OpenProjectText null.
                OpenProjectText = OpenProjectAgainText;
                if (value == null)
                {
                    OpenProjectText = null;
                }
            }
        }

        /// <summary>
        /// Write-only trigger: the getter always returns false, setting true deletes the selected
        /// project, and setting false does nothing.
        /// </summary>
        public bool DeleteProject {
            get { return false; }
            set
            {
                if (value)
                {
                    DeleteProjectFromDatabase();
                }
            }
        }

        public bool PortalsAvailable
        {
            get { return _portalsAvailable; }
            set { SetProperty(ref _portalsAvailable, value); }
        }

        /// <summary>
        /// Same trigger pattern as DeleteProject. The task returned by OpenPortalGeniusProject is
        /// not awaited, so the setter returns before the load finishes; a failed load is logged on
        /// the UI thread and ends the loading state.
        /// </summary>
        public bool OpenProject
        {
            get { return false; }
            set
            {
                if (value)
                {
                    OpenPortalGeniusProject().ContinueWith(task =>
                    {
                        _log.Error(task.Exception);
                        ProjectIsLoading = false;
                    }, System.Threading.CancellationToken.None, TaskContinuationOptions.OnlyOnFaulted, TaskScheduler.FromCurrentSynchronizationContext());
                }
            }
        }

        public bool ProjectIsLoading
        {
            get { return _projectIsLoading; }
            set { SetProperty(ref _projectIsLoading, value); }
        }

        public string OpenProjectText
        {
            get { return _openProjectText; }
            set { SetProperty(ref _openProjectText, value);
            }
        }

        /// <summary>
        /// Steps: clear filters on all three grids, load and decrypt the project, log in again when
        /// required, show the load dialog, then load from the database and broadcast. Every early
        /// exit resets ProjectIsLoading, either in this method or in the OpenProject continuation.
        /// </summary>
        private async Task OpenPortalGeniusProject()
        {
            ProjectIsLoading = true;
            // Filters on the items, users and groups grids are cleared before the new project's
            // data appears.
            Messenger.Default.Send(new RemoveAllFiltersMessage() { List = GridType.Items });
            Messenger.Default.Send(new RemoveAllFiltersMessage() { List = GridType.Users });
            Messenger.Default.Send(new RemoveAllFiltersMessage() { List = GridType.Groups });

            // With no selection this line throws, the task faults, and the OpenProject
            // continuation logs the error and clears the loading state.
            var projectName = SelectedProject.Name;
            _log.Debug($"[time] --- start load project: {projectName} ---");
            var project = _projectService.LoadProject(SelectedProject.Id);
            // The stored refresh token is encrypted; the decrypted value replaces it on the loaded
            // project for the login and load steps below.
            project.RefreshToken = EncryptionHelper.DecryptString(project.RefreshToken);
            // A decrypted token longer than 1000 characters has its timestamp reset to
            // DateTime.MinValue, the earliest possible time.
            if (project.RefreshToken?.Length > 1000)
            {
                project.RefreshTokenDateTime = DateTime.MinValue;
            }
            //refresh login
            if (project.RefreshTokenExpired && project.AlwaysSyncOnOpenProject)
            {
                var result = await GetLoginResult(project);

                // The login counts as the project's own only when both usernames are null or they
                // match exactly. Equals is case-sensitive, so project user "user1" against result
                // "User1" fails and the error box is shown.
                var portalLogin = (project.UserName == null && result.Username == null);
                if (project.UserName != null)
                {
                    portalLogin |= project.UserName.Equals(result.Username);
                }

                if (result.SuccessfullLogin && portalLogin)
                {
                    // OAuth2 keeps the new refresh token and basic authentication keeps the new
                    // access token; any other method updates only the two timestamps.
                    switch (project.AuthenticationMethod)
                    {
                        case AuthenticationMethod.OAuth2:
                            project.RefreshToken = result.RefreshToken;
                            break;
                        case AuthenticationMethod.BasicAuthentication:
                            project.AccessToken = result.AccessToken;
                            break;
                    }

                    project.RefreshTokenDateTime = DateTime.Now;
                    project.LastLogin = PortalGeniusProject.DefaultLoginDate;
                }
                else
                {
                    var messageBoxSettings = new MessageBoxSettings
                    {
                        Caption = "Error",
                        MessageBoxText = "login for synchronisation failed, possible cause is different username than defined in project, wrong password or disconnected portal",
                        Icon = System.Windows.MessageBoxImage.Error
                    };
                    _dialogService.ShowMessageBox(this, messageBoxSettings);
                    ProjectIsLoading = false;
                    // Returns before any load dialog opens, so the project is never broadcast
                    // after a failed login.
                    return;
                }

            }
            var viewModel = new LoadProjectDialogViewModel(_projectService, _portalDataService)
            {
                Window = _dialogService,
                ProjectToLoad = project
            };
            _log.Debug($"[time] start project data window: {projectName}");
            // Returns once the dialog is closed; only a true result continues to the database
            // load.
            var projectDataResult = _dialogService.ShowCustomDialog<LoadProjectDialog>(this, viewModel);
            _log.Debug($"[time] end project data window: {projectName}");
            if (projectDataResult.HasValue && projectDataResult.Value)
            {
                var loadDataFromDatabase = new LoadDataFromDatabaseDialogViewModel(_projectService, _portalDataService)
                {
                    Window = _dialogService,
                    ProjectToLoad = project
                };
                var databaseResult = _dialogService.ShowCustomDialog<LoadDataFromDatabaseDialog>(this, loadDataFromDatabase);
                if (databaseResult.HasValue && databaseResult.Value)
                {
                        // The project sent is the dialog's Result, not the object loaded above.
                        // PortalDataUpdateMessage also makes this view model rebuild its own list,
                        // which clears the selection.
                        Messenger.Default.Send(new ProjectLoadedMessage() { Project = loadDataFromDatabase.Result });
                        Messenger.Default.Send(new PortalDataUpdateMessage());
                }
            }
            _log.Debug($"[time] end load project: {projectName}");
            ProjectIsLoading = false;
        }

        /// <summary>
        /// Returns the portal's login result. It returns an empty ArcGISPortalLoginResult when the
        /// method is neither OAuth2 nor basic authentication or when the password dialog is
        /// cancelled.
        /// </summary>
        private async Task<ArcGISPortalLoginResult> GetLoginResult(DatabaseProject project)
        {
            // The OAuth2 path needs no user input: it reuses the decrypted refresh token and the
            // project's anonymous flag.
            var info = new AuthenticationInformation(null) {PortalGeniusPortal = project.ArcGisPortal};
            switch (project.AuthenticationMethod)
            {
                case AuthenticationMethod.OAuth2:
                    info.Method = AuthenticationMethod.OAuth2;
                    info.RefreshToken = project.RefreshToken;
                    info.LoginAnonymous = project.IsAnonymousLogin;
                    return await PortalLoginService.LoginToPortal(info);
                case AuthenticationMethod.BasicAuthentication:
                    // Basic authentication asks for the password on each such open, with the
                    // project's username filled in; no stored password is read here.
                    var viewModel = new EnterPasswordViewModel
                    {
                        Window = _dialogService,
                        UserName = project.UserName
                    };
                    var result = _dialogService.ShowCustomDialog<EnterPasswordDialog>(this, viewModel);
                    if (result.HasValue && result.Value)
                    {
                        info.Method = AuthenticationMethod.BasicAuthentication;
                        info.LoginAnonymous = false;
                        info.UserName = project.UserName;
                        info.Password = viewModel.Password;
                        return await PortalLoginService.LoginToPortal(info);
                    }
                    break;
            }
            return new ArcGISPortalLoginResult();
        }

        public ObservableCollection<DatabaseProject> Projects
        {
            get { return _projects; }
            set { SetProperty(ref _projects, value); }
        }

        public bool CanCreateDummyProjects
        {
            get { return _canCreateDummyProjects; }
            // Raising CanExecuteChanged here makes AddDummyProjectCommand re-evaluate whether it
            // is enabled.
            set { SetProperty(ref _canCreateDummyProjects, value); AddDummyProjectCommand.RaiseCanExecuteChanged(); }
        }

        private void AddNewProject()
        {
            // A fresh NewProjectViewModel per dialog, so earlier entries and logins don't carry
            // over. The database is resolved from the MvvmCross container.
            var viewModel = new NewProjectViewModel(Mvx.IoCProvider.Resolve<IPortalGeniusLocalDatabase>()) {Window = _dialogService};
            var result = _dialogService.ShowCustomDialog<NewProjectDialog>(this, viewModel);
            if (result.HasValue && result.Value)
            {
                // Passing null calls the message overload, which ignores its argument and rebuilds
                // the list.
                UpdateProjects(null);
            }
        }

        /// <summary>
        /// The dummy dialog takes the new-project view model: no dummy-project view model or store exists.
        /// </summary>
        private void AddNewDummyProject()
        {
            var viewModel = new NewProjectViewModel(Mvx.IoCProvider.Resolve<IPortalGeniusLocalDatabase>()) {Window = _dialogService};
            var result = _dialogService.ShowCustomDialog<NewDummyProjectDialog>(this, viewModel);
            if (result.HasValue && result.Value)
            {
                UpdateProjects(null);
            }
        }

        /// <summary>
        /// Requires a selected project, since its Id is read. SelectedProject is used by the two
        /// deletes and the list removal before it is cleared, so this order matters; clearing it
        /// also nulls OpenProjectText.
        /// </summary>
        private void DeleteProjectFromDatabase()
        {
            _projectService.DeleteProject(SelectedProject);
            _portalDataService.DeleteProject(SelectedProject.Id);
            Projects.Remove(SelectedProject);
            SelectedProject = null;
            // Lets other listeners react to the deletion; this view model does not subscribe to
            // this message.
            Messenger.Default.Send(new ProjectDeletedMessage());
        }
    }
}
