/*
 * Shows portal items in a Syncfusion data grid and mirrors its data into a GridItemsViewModel held
 * as the DataContext. Two dependency properties receive the full item list and a simplified list.
 * Their change callbacks hand each list to the view model, and the simplified callback also
 * recomputes which columns show, reading the full list. Source and filter changes copy the grid's
 * visible rows into the view model. A loaded counter decides whether setting the simplified list
 * also closes the loading dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using log4net;
using Syncfusion.Data;
using Syncfusion.UI.Xaml.Grid;
using gardaNix.PortalGenius.Desktop.Controls.Grids.ViewModels;
using gardaNix.PortalGenius.Desktop.Domain;
using gardaNix.PortalGenius.Desktop.Messages;
using gardaNix.PortalGenius.Domain;
using gardaNix.PortalGenius.Domain.ArcGIS;

namespace gardaNix.PortalGenius.Desktop.Controls.Grids;

public partial class GridItems : ContentDatagrid
{
    /// <summary>
    /// Registered under the ItemsCollection name; OnItemsSet runs after the new value is stored, so
    /// reads of ItemsCollection inside it see the new list.
    /// </summary>
    public static readonly DependencyProperty ItemsProperty =
        DependencyProperty.Register(nameof(ItemsCollection), typeof(List<PortalGeniusItem>), typeof(GridItems),
            new PropertyMetadata(null, OnItemsSet));

    public static readonly DependencyProperty SimplifiedItemsProperty =
        DependencyProperty.Register(nameof(ItemsCollectionSimplified), typeof(List<PortalGeniusItemSimplified>),
            typeof(GridItems),
            new PropertyMetadata(null, OnItemsSimplifiedSet));

    private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType!);
    /// <summary>
    /// Counts Loaded events and stays zero until the grid has loaded once.
    /// </summary>
    private int _initialLoading;

    public GridItems()
    {
        InitializeComponent();

        // The property callbacks cast DataContext to GridItemsViewModel, so it must stay that type
        // or they throw InvalidCastException.
        DataContext = new GridItemsViewModel();
        DataGrid = dataGrid;
        TypeOfDataGrid = GridType.Items;
    }

    #region setup methods

    /// <summary>
    /// Column indices follow the grid's column order. A column is hidden when no item in
    /// ItemsCollection passes its test, and columns 0 to 4 are also hidden for anonymous logins.
    /// For example, with isAnonymous true and one featured item, columns 0 to 4 are hidden and
    /// column 7 shows.
    /// </summary>
    private void SetVisibilityColumns(ArcGISPortalType typeOfPortal, bool isAnonymous)
    {
        dataGrid.Columns[0].IsHidden = isAnonymous ||
                                       HasAnyValue(x => x.HasDependenciesOrReferences) == false;
        dataGrid.Columns[1].IsHidden = isAnonymous || HasAnyValue(x =>
            x.Status is PortalGeniusItemState.Warning) == false;

        dataGrid.Columns[2].IsHidden = isAnonymous || HasAnyValue(x => x.ServiceUrlBroken) == false;
        dataGrid.Columns[3].IsHidden = isAnonymous || HasAnyValue(x => x.ContainsDeprecatedBaseMap) == false;
        dataGrid.Columns[4].IsHidden = isAnonymous || HasAnyValue(x => x.HasNoOperationalLayers) == false;

        dataGrid.Columns[5].IsHidden = HasAnyValue(x => x.SharedInGroupsCount != 0) == false;

        dataGrid.Columns[6].IsHidden = HasAnyValue(x => x.IsExternalItem) == false;
        dataGrid.Columns[7].IsHidden = HasAnyValue(x => x.IsFeatured) == false;
        dataGrid.Columns[8].IsHidden = HasAnyValue(x => x.IsView) == false;

        dataGrid.Columns[9].IsHidden = HasAnyValue(x => x.TagsCount != 0) == false;
        dataGrid.Columns[10].IsHidden = HasAnyValue(x => x.CategoriesCount != 0) == false;

        dataGrid.Columns[15].IsHidden = HasAnyValue(item => item.Folder is not null) == false;
        dataGrid.Columns[21].IsHidden = HasAnyValue(item => item.ServiceUrl is not null) == false;
    }

    /// <summary>
    /// Returns false for a null collection, so every data-dependent column hides until items
    /// arrive.
    /// </summary>
    private bool HasAnyValue(Func<PortalGeniusItem, bool> test)
    {
        return ItemsCollection is not null && ItemsCollection.Any(test);
    }

    public List<PortalGeniusItem> ItemsCollection
    {
        get => (List<PortalGeniusItem>)GetValue(ItemsProperty);
        set => SetValue(ItemsProperty, value);
    }

    public List<PortalGeniusItemSimplified> ItemsCollectionSimplified
    {
        get => (List<PortalGeniusItemSimplified>)GetValue(SimplifiedItemsProperty);
        set => SetValue(SimplifiedItemsProperty, value);
    }

    private static void OnItemsSimplifiedSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var grid = (GridItems)d;

        ((GridItemsViewModel)grid.DataContext).RecordsSimplified = e.NewValue as List<PortalGeniusItemSimplified>;

        // Visibility is only recomputed when a project is set. It reads ItemsCollection, so it
        // reflects whatever full list was set before this simplified one.
        if (grid.Project is not null)
        {
            grid.SetVisibilityColumns(grid.Project.PortalType, grid.Project.IsAnonymousLogin);
        }

        grid._log.Info($"[time] on items simplified set");

        // Sends the close message once dataGrid_Loaded has run, so sets of the simplified list
        // before the grid is loaded leave the dialog open.
        if (grid._initialLoading > 0)
        {
            Messenger.Default.Send(new CloseDialogMessage(GridType.Items));
        }
    }

    private static void OnItemsSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var grid = (GridItems)d;

        ((GridItemsViewModel)grid.DataContext).Records = e.NewValue as List<PortalGeniusItem>;

        grid._log.Info("[time] on items set");
    }

    private void datagrid_ItemsSourceChanged(object sender, GridItemsSourceChangedEventArgs e)
    {
        SetCount();

        _log.Info($"[time] items datagrid source changed");
    }

    private void dataGrid_FilterChanged(object sender, GridFilterEventArgs e)
    {
        FilterChanged(e);
        SetCount();
    }

    protected override void SetCount()
    {
        // View is null before the grid has a source, which gives a null list. Rows whose data is
        // not a PortalGeniusItemSimplified become null entries through the as cast.
        var filteredRecords = dataGrid.View?.Records.Select(x => x.Data as PortalGeniusItemSimplified).ToList();

        ((GridItemsViewModel)DataContext).FilteredRecordsSimplified = filteredRecords;
    }

    #endregion

    private void dataGrid_Loaded(object sender, RoutedEventArgs e)
    {
        _log.Info($"[time] items datagrid loaded");
        _log.Debug($"[time] --- end load project ---");
        // The close message goes out before the counter is raised, so this first load closes the
        // dialog and later simplified sets can close it too.
        Messenger.Default.Send(new CloseDialogMessage(GridType.Items));
        _initialLoading++;
    }
}
