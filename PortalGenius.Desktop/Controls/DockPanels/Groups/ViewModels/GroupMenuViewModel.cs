/*
 * Group version of the entity view model: its portal link is the group page for the entity id, and
 * it has no commands to refresh.
 */
using gardaNix.PortalGenius.Domain;

namespace gardaNix.PortalGenius.Desktop.Controls.DockPanels.Groups.ViewModels
{
    internal class GroupMenuViewModel : EntityViewModel<PortalGeniusGroup>
    {
        protected override string CreateOpenInPortalUrl()
        {
            return Project.PortalUri.AbsoluteUri + "/home/group.html?id=" + Entity.Id;
        }

        internal override void RaiseExecuteChangedForCommands()
        {
        }
    }
}
