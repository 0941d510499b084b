/*
 * Grid view model for portal groups; its empty Prepare ignores any navigation parameter.
 */
using gardaNix.PortalGenius.Desktop.Domain;
using gardaNix.PortalGenius.Domain;

namespace gardaNix.PortalGenius.Desktop.Controls.Grids.ViewModels;

public class GridGroupsViewModel : GridBaseViewModel<PortalGeniusGroup>
{
    public GridGroupsViewModel()
        : base(GridType.Groups)
    {
    }

    public override void Prepare(PortalGeniusGroup parameter)
    {
    }
}
