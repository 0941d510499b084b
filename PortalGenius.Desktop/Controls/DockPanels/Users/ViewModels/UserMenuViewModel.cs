/*
 * Adds a command to the shared entity menu that opens the selected user's page in the portal. The
 * command is disabled when no user is set or when the user is external.
 */
using MvvmCross.Commands;
using System;
using gardaNix.PortalGenius.Domain;
using gardaNix.PortalGenius.Domain.ArcGIS;

namespace gardaNix.PortalGenius.Desktop.Controls.DockPanels.Users.ViewModels
{
    internal class UserMenuViewModel : EntityViewModel<PortalGeniusUser>
    {
        public MvxCommand OpenUserInPortalCommand { get; }

        public UserMenuViewModel()
        {
            #region Commands

            // Can-execute is re-evaluated only when RaiseExecuteChangedForCommands runs, which
            // happens on project and user changes.
            OpenUserInPortalCommand =
                new MvxCommand(OpenUserInPortal, CanOpenUserInPortal);

            #endregion
        }

        #region Command execution methods

        private void OpenUserInPortal()
        {
            // The page address already carries "?user=", so false makes OpenUrl join the token
            // with "&".
            var uri = new Uri(Project.PortalUri.AbsoluteUri + "/home/user.html?user=" + Entity.Username);
            OpenUrl(uri, false);
        }
        private bool CanOpenUserInPortal()
        {
            if (Entity == null)
                return false;

            return !Entity.IsExternalUser;
        }

        /// <summary>
        /// Called from the base Project setter and from UserMenu after it assigns the user.
        /// </summary>
        internal override void RaiseExecuteChangedForCommands()
        {
            OpenUserInPortalCommand.RaiseCanExecuteChanged();
        }

        #endregion

        /// <summary>
        /// This base hook yields an empty string; the user's page is reached through
        /// OpenUserInPortalCommand.
        /// </summary>
        protected override string CreateOpenInPortalUrl()
        {
            return string.Empty;
        }
    }
}
