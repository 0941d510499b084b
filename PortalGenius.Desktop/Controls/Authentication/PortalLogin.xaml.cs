/*
 * Hosts the login tabs. The constructor puts a PortalLoginViewModel, built with the proxy from
 * ProxyHelper, on LayoutRoot, and the PortalGeniusPortal dependency property forwards each new
 * value into that view model.
 */
using System.Windows;
using System.Windows.Controls;
using gardaNix.PortalGenius.Database.Domain;
using gardaNix.PortalGenius.Desktop.Controls.Authentication.ViewModel;
using gardaNix.PortalGenius.Library.Services;

namespace gardaNix.PortalGenius.Desktop.Controls.Authentication;

public partial class PortalLogin
{
    public static readonly DependencyProperty PortalProperty = DependencyProperty.Register(
        "PortalGeniusPortal", typeof(PortalGeniusPortal), typeof(PortalLogin),
        new PropertyMetadata((PortalGeniusPortal)null, OnPortalSet));
    public PortalLogin()
    {
        InitializeComponent();

        var proxy = ProxyHelper.GetProxy();
        LayoutRoot.DataContext = new PortalLoginViewModel(proxy);
    }

    public PortalGeniusPortal PortalGeniusPortal
    {
        get => (PortalGeniusPortal)GetValue(PortalProperty);
        set => SetValue(PortalProperty, value);
    }

    /// <summary>
    /// WPF calls this only when the value changes. It reads the view model back from LayoutRoot, so
    /// the constructor must have set that DataContext first.
    /// </summary>
    private static void OnPortalSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var loginControl = (PortalLogin)d;
        var viewModel = (PortalLoginViewModel)loginControl.LayoutRoot.DataContext;

        viewModel.PortalGeniusPortal = (PortalGeniusPortal)e.NewValue;
    }
}
