/*
 * Shows portal groups in a grid built on the shared filtering base. Groups arrive through the
 * GroupsCollection property, whose change callback hands them to the view model and re-evaluates
 * column visibility. The grid's currently visible records go back out through GroupsView, whose
 * callback feeds the view model's FilteredRecords. SetCount drives that second path and runs when
 * the items source or a column filter changes, and when the base changes advanced filters.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using Syncfusion.Data;
using Syncfusion.UI.Xaml.Grid;
using gardaNix.PortalGenius.Desktop.Controls.Grids.ViewModels;
using gardaNix.PortalGenius.Desktop.Messages;
using gardaNix.PortalGenius.Domain;
using gardaNix.PortalGenius.Domain.ArcGIS;

namespace gardaNix.PortalGenius.Desktop.Controls.Grids
{
    /// <summary>
    /// Interaction logic for GridGroups.xaml
    /// </summary>
    public partial class GridGroups
    {
        readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod()!.DeclaringType!);

        public GridGroups()
        {
            InitializeComponent();
                 // Both property callbacks cast DataContext to this view model, so it has to be
                 // set before either property is assigned.
                 DataContext = new GridGroupsViewModel();
                 // Hands the XAML grid to the base so that advanced filters and clearing act on
                 // it.
                 DataGrid = dataGrid;
                 TypeOfDataGrid = Domain.GridType.Groups;
        }

        /// <summary>
        /// Columns are addressed by position, so each index must match the column order of the
        /// grid's definition. Columns 0 to 7 are hidden for anonymous logins or when no group has
        /// the flag; columns 8 to 12 are hidden only when no group has the value.
        /// </summary>
        void SetVisibilityColumns(ArcGISPortalType typeOfPortal, bool isAnonymous)
        {
            dataGrid.Columns[0].IsHidden = isAnonymous || !HasAnyValue(x => x.ContainsItemsWithBrokenUrl);
            dataGrid.Columns[1].IsHidden = isAnonymous || !HasAnyValue(x => x.ContainsItemsWithDeprecatedBasemaps);
            dataGrid.Columns[2].IsHidden = isAnonymous || !HasAnyValue(x => x.ContainsItemsWithNoOperationalLayers);
            dataGrid.Columns[3].IsHidden = isAnonymous || !HasAnyValue(x => x.HasNoMembers);
            dataGrid.Columns[4].IsHidden = isAnonymous || !HasAnyValue(x => x.HasNoContent);
            dataGrid.Columns[5].IsHidden = isAnonymous || !HasAnyValue(x => x.HasDependenciesOrReferences);
            dataGrid.Columns[6].IsHidden = isAnonymous || !HasAnyValue(x => x.HasExternalItems);
            dataGrid.Columns[7].IsHidden = isAnonymous || !HasAnyValue(x => x.HasExternalUsers);

            dataGrid.Columns[8].IsHidden = !HasAnyValue(x => x.IsFeatured);
            dataGrid.Columns[9].IsHidden = !HasAnyValue(x => x.Members.Count > 0);
            dataGrid.Columns[10].IsHidden = !HasAnyValue(x => x.Managers.Count > 0);
            dataGrid.Columns[11].IsHidden = !HasAnyValue(x => x.HasNoContent);
            // For example, if every group has an empty Tags list, column 12 is hidden even for a
            // signed-in user.
            dataGrid.Columns[12].IsHidden = !HasAnyValue(x => x.Tags.Count > 0);
        }

        private bool HasAnyValue(Func<PortalGeniusGroup, bool> test)
        {
            // A null collection counts as having no value, so every tested column is hidden.
            return GroupsCollection != null && GroupsCollection.Any(test);
        }

        public static readonly DependencyProperty GroupsViewProperty =
            DependencyProperty.Register("GroupsView",
                typeof(List<PortalGeniusGroup>),
                typeof(GridGroups),
                new PropertyMetadata(null, OnGroupsViewSet));

        public List<PortalGeniusGroup> GroupsCollection
        {
            get => (List<PortalGeniusGroup>)GetValue(GroupsProperty);
            set => SetValue(GroupsProperty, value);
        }

        public List<PortalGeniusGroup> GroupsView
        {
            get => (List<PortalGeniusGroup>)GetValue(GroupsViewProperty);
            set => SetValue(GroupsViewProperty, value);
        }

        /// <summary>
        /// This runs on each GroupsView assignment, including the null that SetCount produces when
        /// the grid has no view.
        /// </summary>
        private static void OnGroupsViewSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((GridGroupsViewModel)((GridGroups)d).DataContext).FilteredRecords = e.NewValue as List<PortalGeniusGroup>;
        }

        public static readonly DependencyProperty GroupsProperty =
            DependencyProperty.Register("GroupsCollection",
                                    typeof(List<PortalGeniusGroup>),
                                    typeof(GridGroups),
                                    new PropertyMetadata(null, OnGroupsSet));

        private static void OnGroupsSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = ((GridGroups)d);
            ((GridGroupsViewModel)view.DataContext).Records = e.NewValue as List<PortalGeniusGroup>;

            // Without a project the visibility is left unchanged, and setting Project later does
            // not recompute it.
            if (view.Project != null)
                view.SetVisibilityColumns(view.Project.PortalType, view.Project.IsAnonymousLogin);

            view._log.Info("[time] on groups set");
        }

        private void datagrid_GroupsSourceChanged(object sender, GridItemsSourceChangedEventArgs e)
        {
            // Republishes the visible records for the new source, then sends a close-dialog
            // message tagged with the Groups type.
            SetCount();

            _log.Info("[time] groups datagrid source changed");
            Messenger.Default.Send(new CloseDialogMessage(Domain.GridType.Groups));
        }

        private void dataGrid_FilterChanged(object sender, GridFilterEventArgs e)
        {
            // Records the column filter in the base first, then republishes what the grid now
            // shows.
            FilterChanged(e);
            SetCount();
        }

        protected override void SetCount()
        {
            // Records reflects the view after filtering. A record whose Data is not a group
            // becomes a null entry, and a missing view makes GroupsView null.
            GroupsView = dataGrid.View?.Records.Select(x => x.Data as PortalGeniusGroup).ToList();
        }

        private void dataGrid_Loaded(object sender, RoutedEventArgs e)
        {
            _log.Info("[time] groups datagrid loaded");
        }
    }
}
