/*
 * Shows portal users in a Syncfusion data grid backed by a GridUsersViewModel held as the
 * DataContext. Setting UsersCollection passes the list to the view model as its records and, when
 * a project is set, recomputes column visibility from that list. Source and filter changes call
 * SetCount, which writes the grid's visible rows to UsersView. Its callback passes them on as the
 * view model's filtered records, which updates the count header. Each source change also sends the
 * message that closes the loading dialog.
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

public partial class GridUsers : ContentDatagrid
{
    public static readonly DependencyProperty UsersViewProperty =
        DependencyProperty.Register(nameof(UsersView), typeof(List<PortalGeniusUser>), typeof(GridUsers),
            new PropertyMetadata(null, OnUsersViewSet));

    public static readonly DependencyProperty UsersProperty =
        DependencyProperty.Register(nameof(UsersCollection), typeof(List<PortalGeniusUser>), typeof(GridUsers),
            new PropertyMetadata(null, OnUsersSet));

    private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType!);

    public GridUsers()
    {
        InitializeComponent();

        DataContext = new GridUsersViewModel();
        TypeOfDataGrid = GridType.Users;
        DataGrid = dataGrid;
    }

    #region setup methods

    /// <summary>
    /// A column hides when no user in UsersCollection passes its test. Columns 0 to 3, 6 and 7 also
    /// hide for anonymous logins, and column 4 hides only then.
    /// </summary>
    private void SetVisibilityColumns(ArcGISPortalType typeOfPortal, bool isAnonymous)
    {
        dataGrid.Columns[0].IsHidden = isAnonymous || HasAnyValue(x => x.HasItemsWithBrokenUrl) == false;
        dataGrid.Columns[1].IsHidden = isAnonymous || HasAnyValue(x => x.HasItemsWithDeprecatedBasemaps) == false;
        dataGrid.Columns[2].IsHidden = isAnonymous || HasAnyValue(x => x.HasItemsWithNoOperationalLayers) == false;

        dataGrid.Columns[3].IsHidden = isAnonymous || HasAnyValue(x => x.IsExternalUser) == false;
        // Shown for every signed-in login, whatever the data.
        dataGrid.Columns[4].IsHidden = isAnonymous;

        // Unlike its neighbours, this column ignores isAnonymous and depends only on users owning
        // folders.
        dataGrid.Columns[5].IsHidden = HasAnyValue(x => x.Folders.Count > 0) == false;
        dataGrid.Columns[6].IsHidden = isAnonymous || HasAnyValue(x => x.GroupsMembership.Count > 0) == false;
        dataGrid.Columns[7].IsHidden = isAnonymous || HasAnyValue(x => x.GroupsAdmin.Count > 0) == false;
        dataGrid.Columns[8].IsHidden = HasAnyValue(x => x.Items.Count > 0) == false;

        dataGrid.Columns[12].IsHidden = HasAnyValue(user => user.LicenseType is not null) == false;
    }

    private bool HasAnyValue(Func<PortalGeniusUser, bool> test)
    {
        // Returns false for a null collection, which hides every data-dependent column.
        return UsersCollection is not null && UsersCollection.Any(test);
    }

    public List<PortalGeniusUser> UsersCollection
    {
        get => (List<PortalGeniusUser>)GetValue(UsersProperty);
        set => SetValue(UsersProperty, value);
    }

    public List<PortalGeniusUser> UsersView
    {
        get => (List<PortalGeniusUser>)GetValue(UsersViewProperty);
        set => SetValue(UsersViewProperty, value);
    }

    private static void OnUsersViewSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var grid = (GridUsers)d;

        ((GridUsersViewModel)grid.DataContext).FilteredRecords = e.NewValue as List<PortalGeniusUser>;
    }

    private static void OnUsersSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var grid = (GridUsers)d;

        ((GridUsersViewModel)grid.DataContext).Records = e.NewValue as List<PortalGeniusUser>;

        // SetValue has stored the new list before this callback, so the tests in
        // SetVisibilityColumns read it.
        if (grid.Project is not null)
        {
            grid.SetVisibilityColumns(grid.Project.PortalType, grid.Project.IsAnonymousLogin);
        }

        grid._log.Info("[time] on users set");
    }

    private void datagrid_UsersSourceChanged(object sender, GridItemsSourceChangedEventArgs e)
    {
        SetCount();
        _log.Info($"[time] users datagrid source changed");

        // Sent on every source change, not only the first, with no loaded check as in the items
        // grid.
        Messenger.Default.Send(new CloseDialogMessage(GridType.Users));
    }

    private void dataGrid_FilterChanged(object sender, GridFilterEventArgs e)
    {
        FilterChanged(e);
        SetCount();
    }

    protected override void SetCount()
    {
        // Each call builds a new list, so the UsersView callback fires and the view model's
        // RecordCount follows the rows left after filtering. A null View yields null and a count
        // of 0.
        UsersView = dataGrid.View?.Records.Select(x => x.Data as PortalGeniusUser).ToList();
    }

    #endregion

    private void dataGrid_Loaded(object sender, RoutedEventArgs e)
    {
        _log.Info($"[time] users datagrid loaded");
    }
}
