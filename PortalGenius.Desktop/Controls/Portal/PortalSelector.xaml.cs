/*
 * Loads the selector's XAML, then gives its layout root a new PortalSelectorViewModel; LayoutRoot
 * exists only after InitializeComponent.
 */
using System.Windows.Controls;
using gardaNix.PortalGenius.Desktop.Controls.Portal.ViewModels;

namespace gardaNix.PortalGenius.Desktop.Controls.Portal;

partial class PortalSelector : UserControl
{
    public PortalSelector()
    {
        InitializeComponent();
        this.LayoutRoot.DataContext = new PortalSelectorViewModel();

    }
}
