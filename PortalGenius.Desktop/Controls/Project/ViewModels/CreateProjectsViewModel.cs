/*
 * Abstract base for project-creation dialogs. It collects a name, a portal and a sync flag, builds
 * a DatabaseProject on save, and then hands it to derived classes, first to complete it and then
 * to persist it. Derived classes also supply validation, extra reset steps and a hook for portal
 * changes. The portal list is loaded at construction and reloaded whenever a
 * PortalRegistrationChangedMessage arrives through the MvvmLight default messenger. Save and
 * cancel both reset the form, set DialogResult and close through Window, which must be assigned
 * before either command runs.
 */
using System.Collections.ObjectModel;
using System.Linq;
using GalaSoft.MvvmLight.Messaging;
using gardaNix.PortalGenius.DataServices;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MvvmDialogs;
using gardaNix.PortalGenius.ArcGIS;
using gardaNix.PortalGenius.Database.Domain;
using gardaNix.PortalGenius.Desktop.Messages;
using gardaNix.PortalGenius.Domain;

namespace gardaNix.PortalGenius.Desktop.Controls.Project.ViewModels
{
    internal abstract class CreateProjectsViewModel : MvxViewModel, IModalDialogViewModel
    {
        protected ObservableCollection<PortalGeniusPortal> _portalRegistrations;
        private string _errorText;
        private string _projectName;
        private bool _alwaysSyncOnOpenProject;
        protected readonly IPortalService _portalService;
        protected readonly IProjectService _projectService;
        protected PortalGeniusPortal _selectedPortalGeniusPortal;
        /// <summary>
        /// Left for derived classes to fill. When it is non-null, its token fields are copied into
        /// the saved project, and ResetData clears it.
        /// </summary>
        protected ArcGISPortalLoginResult _loginResult;

        protected CreateProjectsViewModel(IPortalService portalService, IProjectService projectService)
        {
            _portalService = portalService;
            _projectService = projectService;
            // Each PortalRegistrationChangedMessage replaces the portal list and reselects the
            // first entry; the handler ignores the message itself.
            Messenger.Default.Register<PortalRegistrationChangedMessage>(this, LoadPortalRegistrations);
            CancelProjectCommand = new MvxCommand(CancelProject);
            // Save's can-execute comes from the derived ValidateInformation, so UpdateCommands
            // must run after any change that affects validity.
            SaveProjectCommand = new MvxCommand(SaveProject, CanSaveProject);
            // When at least one portal exists, this reaches the abstract
            // ExecuteAdditionalSelectedPortalChangedOperations through the setter before the
            // derived constructor body has run. Overrides must therefore not depend on fields that
            // constructor initializes.
            LoadPortalRegistrations(null);
        }

        public IDialogService Window { get; set; }
        public MvxCommand CancelProjectCommand { get; }
        public MvxCommand SaveProjectCommand { get; }
        public bool? DialogResult { get; protected set; }

        public string ErrorText
        {
            get => _errorText;
            set => SetProperty(ref _errorText, value);
        }

        public ObservableCollection<PortalGeniusPortal> AvailablePortals
        {
            get => _portalRegistrations;
            set => SetProperty(ref _portalRegistrations, value);
        }

        public PortalGeniusPortal SelectedPortalGeniusPortal
        {
            get => _selectedPortalGeniusPortal;
            set
            {
                SetProperty(ref _selectedPortalGeniusPortal, value);
                // The hook runs on every assignment, even when SetProperty found the value
                // unchanged, and only then is Save re-queried.
                ExecuteAdditionalSelectedPortalChangedOperations();
                UpdateCommands();
            }
        }

        public string ProjectName
        {
            get => _projectName;
            set
            {
                SetProperty(ref _projectName, value);
                UpdateCommands();
            }
        }

        public bool AlwaysSyncOnOpenProject
        {
            get => _alwaysSyncOnOpenProject;
            set => SetProperty(ref _alwaysSyncOnOpenProject, value);
        }

        protected abstract void AdditionalResetDataActions();
        protected abstract DatabaseProject AdditionalSaveProjectActions(DatabaseProject project);
        protected abstract void SaveProject(DatabaseProject project);
        protected abstract bool ValidateInformation();
        protected abstract void ExecuteAdditionalSelectedPortalChangedOperations();

        private void CancelProject()
        {
            ResetData();
            DialogResult = false;
            Window.Close(this);
        }

        protected void ResetData()
        {
            // Falls back to an empty PortalGeniusPortal when no portals exist, so the selection is
            // not null after a reset.
            SelectedPortalGeniusPortal = AvailablePortals.Any() ? AvailablePortals[0] : new PortalGeniusPortal();
            ProjectName = null;
            AlwaysSyncOnOpenProject = true;
            _loginResult = null;

            AdditionalResetDataActions();
            // Re-queries Save once more because AdditionalResetDataActions may change state that
            // ValidateInformation reads.
            UpdateCommands();
        }

        private void SaveProject()
        {
            // ProjectType is fixed to Analyzer here. AdditionalSaveProjectActions may change any
            // field or return a different instance, and that returned object is what gets saved.
            var project = new DatabaseProject()
            {
                ProjectType = PortalGeniusProjectType.Analyzer,
                Name = ProjectName,
                ArcGisPortal = SelectedPortalGeniusPortal,
                AlwaysSyncOnOpenProject = AlwaysSyncOnOpenProject
            };

            if (_loginResult != null)
            {
                project.RefreshToken = _loginResult?.RefreshToken;
                project.IsAnonymousLogin = _loginResult.IsAnonymousLogin;
                project.RefreshTokenDateTime = _loginResult.RefreshTokenDateTime;
            }

            project = AdditionalSaveProjectActions(project);

            // Overload resolution picks the abstract SaveProject(DatabaseProject) here, not this
            // parameterless method.
            SaveProject(project);
            // The reset happens before the message is sent and the window closes, so listeners see
            // a cleared form; NewProjectCreatedMessage carries no project data.
            ResetData();
            Messenger.Default.Send(new NewProjectCreatedMessage());
            DialogResult = true;

            Window.Close(this);
        }

        public bool CanSaveProject()
        {
            return ValidateInformation();
        }

        private void LoadPortalRegistrations(PortalRegistrationChangedMessage obj)
        {
            // Replaces the whole collection instead of mutating it, so bindings get a single
            // property-change notification.
            AvailablePortals = new ObservableCollection<PortalGeniusPortal>(_portalService.PortalRegistrations);

            // With an empty list, the previous selection is kept unchanged.
            if (AvailablePortals.Count > 0)
            {
                SelectedPortalGeniusPortal = AvailablePortals[0];
            }
        }

        protected void UpdateCommands()
        {
            SaveProjectCommand.RaiseCanExecuteChanged();
        }
    }
}
