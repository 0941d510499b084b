using System.Windows;
using System.Windows.Controls;
using Syncfusion.Windows.Shared;

namespace gardaNix.PortalGenius.Desktop.Controls.Authentication.ArcGIS;

internal partial class EnterPassword
{
    public EnterPassword()
    {
        InitializeComponent();
    }

    /// <summary>
    /// The view model's Password is a SecureString, so the box's SecurePassword is handed on.
    /// </summary>
    private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
    {
        if (DataContext != null)
            ((dynamic)DataContext).Password = ((PasswordBox)sender).SecurePassword;
    }
}
