using System.Windows;
using System.Windows.Controls;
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

    /// <summary>
    /// A PasswordBox cannot be bound, so its SecurePassword is handed to the view model here.
    /// </summary>
    private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
    {
        ((BasicAuthenticationViewModel)DataContext).Password = ((PasswordBox)sender).SecurePassword;
    }
}
