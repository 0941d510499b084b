/*
 * Provides the shared commands for a selected portal entity: showing its JSON in a dialog, copying
 * its identifier to the clipboard, and opening portal pages in the browser with an access token
 * attached. Subclasses supply the entity type, the portal URL and their own command refresh.
 * Setting Project re-evaluates OpenInPortalCommand and then calls the subclass hook. Project must
 * be set before any command runs, because token creation and URL building read it directly. Tokens
 * come from stored ArcGIS Online tokens or are generated from the project's user name and
 * password.
 */
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MvvmDialogs;
using System;
using System.Diagnostics;
using gardaNix.PortalGenius.ArcGIS.Authentication;
using gardaNix.PortalGenius.Desktop.Controls.JsonViewer;
using gardaNix.PortalGenius.Desktop.Controls.JsonViewer.ViewModels;
using gardaNix.PortalGenius.Domain;
using gardaNix.PortalGenius.Domain.ArcGIS;

namespace gardaNix.PortalGenius.Desktop.Controls.DockPanels
{
    internal abstract class EntityViewModel<T> : MvxViewModel
    {
        /// <summary>
        /// Backing field for Project; assigning through the property also refreshes command states.
        /// </summary>
        private PortalGeniusProject _project;

        protected readonly IDialogService _dialogService;

        #region Commands

        public MvxCommand ShowJsonCommand { get; }
        public MvxCommand CopyIdToClipboardCommand { get; }
        public MvxCommand OpenInPortalCommand { get; }

        #endregion

        internal PortalGeniusProject Project
        {
            get => _project;
            set
            {
                _project = value;
                OpenInPortalCommand.RaiseCanExecuteChanged();
                RaiseExecuteChangedForCommands();
            }
        }

        internal T Entity { get; set; }

        public EntityViewModel()
        {
            _dialogService = new DialogService();

            #region Commands

            // Passing null as the can-execute delegate leaves these commands always executable.
            ShowJsonCommand = new MvxCommand(ShowJson, null);
            CopyIdToClipboardCommand = new MvxCommand(CopyToClipboard, null);
            OpenInPortalCommand = new MvxCommand(OpenInPortal, null);

            #endregion
        }

        /// <summary>
        /// Subclasses raise CanExecuteChanged here for their own commands whenever the project
        /// changes.
        /// </summary>
        internal abstract void RaiseExecuteChangedForCommands();

        /// <summary>
        /// Helper for subclass can-execute checks: true only when the caller's entity check passed
        /// and a project is set.
        /// </summary>
        protected bool CanOpen(bool entityIsOk)
        {
            var projectIsOk = Project != null;
            return entityIsOk && projectIsOk;
        }

        private void ShowJson()
        {
            // The dialog gets a fresh token at the time it opens, so a token request happens on
            // every JSON view.
            var jsonViewerModel = new JsonViewerViewModel(_dialogService)
            {
                Project = Project,
                AccessToken = GetToken(),
                PortalGeniusEntity = Entity as PortalGeniusEntity,
            };
            _dialogService.ShowCustomDialog<JsonViewerDialog>(this, jsonViewerModel);
        }
        private void CopyToClipboard()
        {
            var entity = Entity as PortalGeniusEntity;
            // Users are identified by Username; every other entity type falls back to its Id.
            if (entity is PortalGeniusUser x)
                System.Windows.Clipboard.SetText(x.Username);
            else
                System.Windows.Clipboard.SetText(entity.Id);
        }

        private void OpenInPortal()
        {
            var url = CreateOpenInPortalUrl();
            OpenUrl(new Uri(url), false);
        }

        protected abstract string CreateOpenInPortalUrl();

        /// <summary>
        /// Appends "token=" plus a token unless the project allows manual sync and its refresh
        /// token has expired. The suffix is added in both cases, after the token when there is one.
        /// For example, with questionMarkForToken false the result is the address, then
        /// "&amp;token=", the token, then the suffix.
        /// </summary>
        protected void OpenUrl(Uri uri, bool questionMarkForToken = true, string suffix = "")
        {
            var url = uri.AbsoluteUri;

            if (!Project.CanSyncDataManually || !Project.RefreshTokenIsExpired)
            {
                var token = GetToken();
                var separator = questionMarkForToken ? "?" : "&";
                url += $"{separator}token={token}{suffix}";
            }
            else
                url += suffix;

            // UseShellExecute lets the shell open the URL with the default browser.
            Process.Start(new ProcessStartInfo { FileName = url, UseShellExecute = true });
        }

        /// <summary>
        /// ArcGIS Online builds the token from the stored refresh and access tokens. Other portals
        /// request a new token from PortalUri plus "/sharing/rest" using the user name and
        /// password. When that request reports an error message the result is an empty string, so
        /// OpenUrl then appends "token=" with no value.
        /// </summary>
        private string GetToken()
        {
            if (Project.PortalType == ArcGISPortalType.ArcGISOnline)
            {
                var tokenInformation = new TokenInformation(Project.RefreshToken, Project.AccessToken, Project.PortalUri);
                return tokenInformation.GetToken();
            }

            var tokeninfo = new TokenGenerator(new Uri($"{Project.PortalUri}/sharing/rest")).CreatePortalAccesToken(Project.UserName, Project.Password);
            if (!string.IsNullOrEmpty(tokeninfo.ErrorMessage))
                return string.Empty;

            return tokeninfo.AccessToken;
        }
    }
}
