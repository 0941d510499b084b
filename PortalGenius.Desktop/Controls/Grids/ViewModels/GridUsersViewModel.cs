/*
 * Defines the users grid purely through the shared base grid behaviour, identified as
 * GridType.Users, with Prepare doing nothing.
 */
using gardaNix.PortalGenius.Desktop.Domain;
using gardaNix.PortalGenius.Domain;

namespace gardaNix.PortalGenius.Desktop.Controls.Grids.ViewModels
{
    internal class GridUsersViewModel : GridBaseViewModel<PortalGeniusUser>
    {
        public GridUsersViewModel() : base(GridType.Users)
        {
        }

        public override void Prepare(PortalGeniusUser parameter)
        {
        }
    }
}
