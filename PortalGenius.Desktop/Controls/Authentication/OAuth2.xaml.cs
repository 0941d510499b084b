/*
 * Code-behind for the OAuth2 login control, which creates and owns its own OAuth2ViewModel.
 */
using gardaNix.PortalGenius.Desktop.Controls.Authentication.ViewModel;

namespace gardaNix.PortalGenius.Desktop.Controls.Authentication;

public partial class OAuth2
{
    public OAuth2()
    {
        InitializeComponent();
        DataContext = new OAuth2ViewModel();
    }
}
