/*
 * Backs the new-project dialog. It listens on the default messenger for login results, keeps the
 * username, password, authentication method and login result they carry, and revalidates the form
 * each time one arrives. The save hooks copy those credentials onto the DatabaseProject, and
 * SaveProject adds it through the project service.
 */
using System;
using GalaSoft.MvvmLight.Messaging;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MvvmDialogs;
using gardaNix.PortalGenius.ArcGIS;
using gardaNix.PortalGenius.Database;
using gardaNix.PortalGenius.DataServices;
using gardaNix.PortalGenius.Database.Domain;
using gardaNix.PortalGenius.Desktop.Domain;
using gardaNix.PortalGenius.Desktop.Messages;
using gardaNix.PortalGenius.Domain;
using gardaNix.PortalGenius.Library.Services;

namespace gardaNix.PortalGenius.Desktop.Controls.Project.ViewModels
{
    internal class NewProjectViewModel : CreateProjectsViewModel
    {
        private string _username;
        /// <summary>
        /// Kept only in memory, and written to the project only when the authentication method is
        /// basic authentication.
        /// </summary>
        private string _password;
        private AuthenticationMethod _authenticationMethod;
        /// <summary>
        /// Shown as the prompt after every reset, before any login result has arrived.
        /// </summary>
        private const string DEFAULTERRORTEXT = "sign in to the portal";

        /// <summary>
        /// Both services are built over the same local database, so the portal list and the saved
        /// project use one store.
        /// </summary>
        public NewProjectViewModel(IPortalGeniusLocalDatabase database) : this(new LocalDatabasePortalService(database),
            new LocalDatabaseProjectService(database, new VersionService()))
        {
        }

        internal NewProjectViewModel(IPortalService portalService, IProjectService projectService) : base(portalService, projectService)
        {
            // Login results arrive only through this subscription; nothing else in this class sets
            // the password, the method or the login result.
            Messenger.Default.Register<LoginResultMessage>(this, LoginToPortalExecuted);
            ResetData();
        }

        private void LoginToPortalExecuted(LoginResultMessage obj)
        {
            // Username goes through the property so the view is notified; the password stays in a
            // field and is never exposed.
            Username = obj.Result.Username;
            _password = obj.Result.Password;
            _loginResult = obj.Result;
            _authenticationMethod = obj.Result.AuthenticationMethod;
            // Revalidating here lets a login error message from the new result show in ErrorText
            // at once.
            ValidateInformation();
            UpdateCommands();
        }

        protected override void ExecuteAdditionalSelectedPortalChangedOperations()
        {
            // Clears the name that belonged to the previous portal's login.
            Username = null;
        }

        public string Username
        {
            get { return _username; }
            set { SetProperty(ref _username, value); }
        }

        protected override void AdditionalResetDataActions()
        {
            ErrorText = DEFAULTERRORTEXT;
            Username = null;
        }

        /// <summary>
        /// Example: a basic-authentication login by user1 yields UserName user1, the password
        /// copied and IsAnonymousLogin false; an OAuth2 login leaves the password off the project.
        /// </summary>
        protected override DatabaseProject AdditionalSaveProjectActions(DatabaseProject project)
        {
            project.UserName = Username;
            project.AuthenticationMethod = _authenticationMethod;
            if (project.AuthenticationMethod == AuthenticationMethod.BasicAuthentication)
            {
                project.Password = _password;
            }
            // With an empty username, IsAnonymousLogin keeps whatever value the project already
            // had.
            if (!string.IsNullOrEmpty(Username))
            {
                project.IsAnonymousLogin = false;
            }
            return project;
        }

        protected override void SaveProject(DatabaseProject project)
        {
            _projectService.AddProject(project);
        }

        /// <summary>
        /// Checks run in order and stop at the first failure: a login error message wins over
        /// everything, a missing portal and an absent or unsuccessful login fail without text, and
        /// a short name sets its own message.
        /// </summary>
        protected override bool ValidateInformation()
        {
            // Cleared first so a message from an earlier run doesn't linger after its cause is
            // fixed.
            ErrorText = string.Empty;
            if (_loginResult != null && !string.IsNullOrEmpty(_loginResult.ErrorMessage))
            {
                ErrorText = _loginResult.ErrorMessage;
                return false;
            }
            if (SelectedPortalGeniusPortal == null)
            {
                return false;
            }
            // Length is counted after trimming, so "abc " (3 after trimming) fails while "abcd"
            // passes.
            if (ProjectName == null || ProjectName?.Trim().Length < 4)
            {
                ErrorText = "project name is minimal 4 characters long";
                return false;
            }
            if (_loginResult == null || !_loginResult.SuccessfullLogin)
            {
                return false;
            }
            return string.IsNullOrEmpty(ErrorText);
        }

    }
}
