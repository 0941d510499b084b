/*
 * Hosts the portal list control. The constructor resolves the local database from the MvvmCross
 * container and sets a new PortalsViewModel as DataContext. The NumberOfPortalsAllowed dependency
 * property forwards each change of its value to that view model.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using DataServices = gardaNix.PortalGenius.DataServices;
using MvvmCross;
using gardaNix.PortalGenius.Database;
using gardaNix.PortalGenius.Desktop.Controls.Portal.Messages;
using gardaNix.PortalGenius.Desktop.Controls.Portal.ViewModels;

namespace gardaNix.PortalGenius.Desktop.Controls.Portal;

[ExcludeFromCodeCoverage]
public partial class Portals : UserControl
{
    /// <summary>
    /// The callback fires only when the value changes, so leaving the default 0 leaves the view
    /// model at its own 0, and adding stays disabled.
    /// </summary>
    public static readonly DependencyProperty NumberOfPortalsAllowedProperty = DependencyProperty.Register(
        nameof(NumberOfPortalsAllowed), typeof(int), typeof(Portals), new PropertyMetadata(0, OnNumberOfPortalsAllowedSet));

    public Portals()
    {
        InitializeComponent();
        // The database must be registered in the MvvmCross container before this control is
        // constructed.
        var db = Mvx.IoCProvider!.Resolve<IPortalGeniusLocalDatabase>();
        this.DataContext = new PortalsViewModel (db);
    }


    public int NumberOfPortalsAllowed
    {
        get => (int)GetValue(NumberOfPortalsAllowedProperty);
        set => SetValue(NumberOfPortalsAllowedProperty, value);
    }

    private static void OnNumberOfPortalsAllowedSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // The cast relies on DataContext still being the view model set in the constructor.
        var ctrl = (Portals)d;
        var vm = (PortalsViewModel)ctrl.DataContext;
        vm.NumberOfPortalsAllowed = (int)e.NewValue;
    }




}
