using gardaNix.PortalGenius.Desktop.Controls.Authentication.ViewModel;

namespace gardaNix.PortalGenius.Desktop.Controls.Authentication;

public partial class BasicAuthentication
{
    /// <summary>
    /// Each control builds its own view model, so every instance keeps separate credentials.
    /// </summary>
    public BasicAuthentication()
    {
        InitializeComponent();
        DataContext = new BasicAuthenticationViewModel();
    }
}
