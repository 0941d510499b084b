/*
 * Splash window shown while the main window is prepared. IsInBeta is a dependency property that
 * defaults to false. DataContext is the window itself, so its XAML binds to that property.
 */
using System.Windows;

namespace gardaNix.PortalGenius.Desktop;

/// <summary>
/// Interaction logic for SplashScreen.xaml
/// </summary>
public partial class SplashScreen : Window
{
    public static readonly DependencyProperty IsInBetaProperty = DependencyProperty.Register("IsInBeta", typeof(bool), typeof(SplashScreen), new PropertyMetadata(false));

    public bool IsInBeta
    {
        get => (bool)GetValue(IsInBetaProperty);
        set => SetValue(IsInBetaProperty, value);
    }

    public SplashScreen()
    {
        InitializeComponent();
        DataContext = this;
    }
}
