/*
 * Ribbon tab that passes its SelectedGrid dependency property through to its own view model. The
 * constructor builds the XAML content and installs a new ServicesItemFiltersViewModel as
 * DataContext. Each later change of SelectedGrid is then copied into that view model by the change
 * callback.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Syncfusion.Windows.Tools.Controls;
using gardaNix.PortalGenius.Desktop.Controls.Menu.Analyzer.ViewModels;
using gardaNix.PortalGenius.Desktop.Domain;

namespace gardaNix.PortalGenius.Desktop.Controls.Menu.Analyzer;

/// <summary>
/// Interaction logic for ServicesItemFilters.xaml
/// </summary>
public partial class ServicesItemFilters : RibbonTab
{
    public ServicesItemFilters()
    {
        InitializeComponent();
        DataContext = new ServicesItemFiltersViewModel();
    }

    public GridType SelectedGrid
    {
        get => (GridType)GetValue(SelectedGridProperty);
        set => SetValue(SelectedGridProperty, value);
    }

    public static readonly DependencyProperty SelectedGridProperty =
        DependencyProperty.Register("SelectedGrid", typeof(GridType), typeof(ServicesItemFilters), new PropertyMetadata(GridType.None, OnSelectedGridSet));

    private static void OnSelectedGridSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // The cast assumes DataContext is still the view model set in the constructor; any other
        // DataContext type makes this throw InvalidCastException. The callback runs only on a
        // change, so the default None is never pushed here.
        var viewModel = (ServicesItemFiltersViewModel)((ServicesItemFilters)d).DataContext;
        viewModel.SelectedGrid = (GridType)e.NewValue;
    }
}
