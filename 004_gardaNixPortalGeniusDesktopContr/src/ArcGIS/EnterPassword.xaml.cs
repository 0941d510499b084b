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
    /// PasswordBox gives a plain string, so the view model's Password setter has to accept one at
    /// runtime.
    /// </summary>
    private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
    {
        if (DataContext != null)
            ((dynamic)DataContext).Password = ((PasswordBox)sender).Password;
    }
}
