/*
 * Shows a project's service items in an SfDataGrid, plus grids for layers and tables, and hides
 * columns that hold no data. Setting Items runs OnItemsSet, which copies the project id and portal
 * version into the view model, passes the list on, and sets column visibility. Item-source and
 * filter events update the view model's record count. The filter-popup handlers merge empty values
 * into one placeholder entry. Columns are found by position, so their order in the XAML must match
 * the indices used here.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using Syncfusion.UI.Xaml.Grid;
using gardaNix.PortalGenius.Desktop.Domain;
using gardaNix.PortalGenius.Domain;
using gardaNix.PortalGenius.Desktop.Controls.ServiceInformation.ViewModels;
using System;
using Syncfusion.Data;

namespace gardaNix.PortalGenius.Desktop.Controls.ServiceInformation
{
    /// <summary>
    /// Interaction logic for ServicesInformation.xaml
    /// </summary>
    public partial class ServicesInformation : UserControl
    {
		#region -------------------------------------------------------------- DependencyProperties

		/// <summary>
		/// Registered under the name "Project" and has no change callback. OnItemsSet reads it only
		/// when Items changes, so Project must be set before Items for the view model to get its id
		/// and version.
		/// </summary>
		public static readonly DependencyProperty PortalGeniusProjectProperty =
			DependencyProperty.Register("Project", typeof(PortalGeniusProject), typeof(ServicesInformation), new PropertyMetadata(null));

        /// <summary>
        /// WPF calls OnItemsSet only when the value changes. Assigning the same list instance again
        /// does not refresh the view model or the columns.
        /// </summary>
        public static readonly DependencyProperty ItemsProperty =
            DependencyProperty.Register("Items", typeof(List<PortalGeniusItem>), typeof(ServicesInformation), new PropertyMetadata(null, OnItemsSet));

        public PortalGeniusProject Project
        {
            get => (PortalGeniusProject)GetValue(PortalGeniusProjectProperty);
            set => SetValue(PortalGeniusProjectProperty, value);
        }

        public List<PortalGeniusItem> Items
        {
            get => (List<PortalGeniusItem>)GetValue(ItemsProperty);
            set => SetValue(ItemsProperty, value);
        }

        /// <summary>
        /// Set to GridType.ServiceInformation in the constructor and not read anywhere else in this
        /// class.
        /// </summary>
        public GridType TypeOfDataGrid { get; set; }

        #endregion -------------------------------------------------------------- DependencyProperties

        private ServicesInformationViewModel _vm;

        /// <summary>
        /// OnItemsSet casts DataContext back to ServicesInformationViewModel, so the view model set
        /// here must stay the DataContext.
        /// </summary>
        public ServicesInformation()
        {
			InitializeComponent();
            _vm = new ServicesInformationViewModel();
            DataContext = _vm;
            TypeOfDataGrid = GridType.ServiceInformation;
        }


        /// <summary>
        /// Each listed column is hidden when no item passes its test. For example, if every item
        /// has Size 0, column 9 is hidden. Columns 10 and 11 both depend on AttachmentsSize.
        /// Indices not listed here keep the visibility set in XAML.
        /// </summary>
        private void SetVisibilityColumns()
        {
            dataGrid.Columns[0].IsHidden = !HasAnyValue(x => x.IsView);
            dataGrid.Columns[4].IsHidden = !HasAnyValue(x => x.IsOriginalServiceItem);
            dataGrid.Columns[5].IsHidden = !HasAnyValue(x => x.IsSingleLayer);
            dataGrid.Columns[7].IsHidden = !HasAnyValue(x => x.Layers.Count > 0);
            dataGrid.Columns[8].IsHidden = !HasAnyValue(x => x.Tables.Count > 0);
            dataGrid.Columns[9].IsHidden = !HasAnyValue(x => x.Size > 0);
            dataGrid.Columns[10].IsHidden = !HasAnyValue(x => x.AttachmentsSize > 0);
            dataGrid.Columns[11].IsHidden = !HasAnyValue(x => x.AttachmentsSize > 0);
            dataGrid.Columns[13].IsHidden = !HasAnyValue(x => x.LastCached != DateTime.MinValue);
            dataGrid.Columns[14].IsHidden = !HasAnyValue(x => x.LastEditDate != DateTime.MinValue);
            dataGrid.Columns[15].IsHidden = !HasAnyValue(x => x.LastSyncDate != DateTime.MinValue);
            dataGrid.Columns[16].IsHidden = !HasAnyValue(x => x.HasWebhooks);
            dataGrid.Columns[17].IsHidden = !HasAnyValue(x => x.IsTiled);
            dataGrid.Columns[18].IsHidden = !HasAnyValue(x => x.HasAttachments);
            dataGrid.Columns[19].IsHidden = !HasAnyValue(x => x.EnableChangeTracking);
            dataGrid.Columns[20].IsHidden = !HasAnyValue(x => x.EnableEditorTracking);
            dataGrid.Columns[21].IsHidden = !HasAnyValue(x => x.EnableOwnershipAccessControl);
            dataGrid.Columns[22].IsHidden = !HasAnyValue(x => x.SyncEnabled);
            dataGrid.Columns[23].IsHidden = !HasAnyValue(x => x.HasVersionedData);

            // Runs after the general rule for column 4, so on older portals it hides that column
            // even when an item is flagged. A portal at 10.8 is below 10.8.1, because the missing
            // build number counts as lower.
            if (_vm.PortalVersion < new Version(10, 8, 1))
            {
                dataGrid.Columns[4].IsHidden = true;
            }
        }

        /// <summary>
        /// Returns false for a null list. Any stops at the first item that passes.
        /// </summary>
        private bool HasAnyValue(Func<PortalGeniusItem, bool> test)
        {
            return Items != null && Items.Any(test);
        }


        private void datagrid_ItemsSourceChanged(object sender, GridItemsSourceChangedEventArgs e)
        {
            SetCount();
        }

        private void dataGrid_FilterChanged(object sender, GridFilterEventArgs e)
        {
            SetCount();
        }
        /// <summary>
        /// View is null until the grid has a source. In that case the pattern match fails and the
        /// previous count stays.
        /// </summary>
        private void SetCount()
        {
            if (dataGrid.View?.Records.Count is int count)
            {
                _vm.RecordCount = count;
            }
        }

        /// <summary>
        /// If Project is unset, the view model keeps any earlier project id and version. When Items
        /// becomes null, the view model gets null but the columns keep the visibility from the
        /// previous list.
        /// </summary>
        private static void OnItemsSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var self = (ServicesInformation)d;
            var vm = (ServicesInformationViewModel)self.DataContext;
            if (self.Project is PortalGeniusProject project)
            {
                vm.ProjectId = project.Id;
                vm.PortalVersion = project.PortalVersion;
            }
            vm.Items = e.NewValue as List<PortalGeniusItem>;

            if (self.Items != null)
            {
                self.SetVisibilityColumns();
            }
        }

        /// <summary>
        /// In the Size column's filter list, every entry at or below zero is replaced by one "no
        /// data" entry with value 0 at the top. For example, entries 0, 120 and 5000 become "no
        /// data", 120 and 5000.
        /// </summary>
        private void dataGrid_FilterItemsPopulated(object sender, GridFilterItemsPopulatedEventArgs e)
        {
            if (e.Column.MappingName == nameof(PortalGeniusItem.Size))
            {
                if (e.ItemsSource is List<FilterElement> filterElements)
                {
                    // ToList copies the matches first, so the removals do not change the list
                    // while it is being enumerated.
                    filterElements.Where(x => (long)x.ActualValue <= 0).ToList().ForEach(x =>
                    {
                        filterElements.Remove(x);
                    });
                    filterElements.Insert(0, new FilterElement { ActualValue = 0, DisplayText = "no data" });
                }
            }
        }

        /// <summary>
        /// Same merging as for Size, but for the layer grid. LastEdit entries equal to
        /// DateTime.MinValue become a single "no date" entry, and AttachmentsSize entries at or
        /// below zero become "no data".
        /// </summary>
        private void layersGrid_FilterItemsPopulated(object sender, GridFilterItemsPopulatedEventArgs e)
        {
            if (e.Column.MappingName == nameof(PortalGeniusLayer.LastEdit))
            {
                if (e.ItemsSource is List<FilterElement> filterElements)
                {
                    filterElements.Where(x => (DateTime)x.ActualValue == DateTime.MinValue).ToList().ForEach(x =>
                    {
                        filterElements.Remove(x);
                    });
                    filterElements.Insert(0, new FilterElement { ActualValue = DateTime.MinValue, DisplayText = "no date" });
                }
            }
            if (e.Column.MappingName == nameof(PortalGeniusLayer.AttachmentsSize))
            {
                if (e.ItemsSource is List<FilterElement> filterElements)
                {
                    filterElements.Where(x => (long)x.ActualValue <= 0).ToList().ForEach(x =>
                    {
                        filterElements.Remove(x);
                    });
                    filterElements.Insert(0, new FilterElement { ActualValue = 0, DisplayText = "no data" });
                }
            }
        }

        /// <summary>
        /// Hides each listed column of a tables grid when no table in the new source has a value
        /// for it. Columns 5 and 6 both depend on AttachmentsCount. DateTime.MinValue.Date equals
        /// DateTime.MinValue, because that value is already midnight.
        /// </summary>
        private void SfDataGrid_Tables_ItemsSourceChanged(object sender, GridItemsSourceChangedEventArgs e)
        {
            var grid = sender as SfDataGrid;
            var items = e.NewItemsSource as List<PortalGeniusTable>;
            grid.Columns[2].IsHidden =
                HideColumn<PortalGeniusTable>(x => x.LastEdit != DateTime.MinValue.Date, items);
            grid.Columns[5].IsHidden =
                HideColumn<PortalGeniusTable>(x => x.AttachmentsCount > 0, items);
            grid.Columns[6].IsHidden =
                HideColumn<PortalGeniusTable>(x => x.AttachmentsCount > 0, items);
            grid.Columns[7].IsHidden =
                HideColumn<PortalGeniusTable>(x => !string.IsNullOrEmpty(x.GlobalIdField), items);
            grid.Columns[8].IsHidden =
                HideColumn<PortalGeniusTable>(x => !string.IsNullOrEmpty(x.ObjectIdField), items);
            grid.Columns[9].IsHidden =
                HideColumn<PortalGeniusTable>(x => !string.IsNullOrEmpty(x.TypeIdField), items);
            grid.Columns[10].IsHidden =
                HideColumn<PortalGeniusTable>(x => !string.IsNullOrEmpty(x.UniqueField), items);
        }

        /// <summary>
        /// The result is inverted: true means hide. For example, if every table has an empty
        /// UniqueField, Any returns false, so HideColumn returns true and the column is hidden.
        /// </summary>
        private bool HideColumn<T>(Func<T, bool> test, List<T> items) => !items.Any(test);

        /// <summary>
        /// Applies the same rule as the tables grid to a layers grid, by position. Description and
        /// Alias control columns 5 and 6, AttachmentsCount controls 10 and 11, and the four
        /// key-field names control 17 to 20.
        /// </summary>
        private void SfDataGrid_Layers_ItemsSourceChanged(object sender, GridItemsSourceChangedEventArgs e)
        {
            var grid = sender as SfDataGrid;
            var items = e.NewItemsSource as List<PortalGeniusLayer>;
            grid.Columns[5].IsHidden =
                HideColumn<PortalGeniusLayer>(x => !string.IsNullOrEmpty(x.Description), items);
            grid.Columns[6].IsHidden =
                HideColumn<PortalGeniusLayer>(x => !string.IsNullOrEmpty(x.Alias), items);
            grid.Columns[10].IsHidden =
                HideColumn<PortalGeniusLayer>(x => x.AttachmentsCount > 0, items);
            grid.Columns[11].IsHidden =
                HideColumn<PortalGeniusLayer>(x => x.AttachmentsCount > 0, items);
            grid.Columns[17].IsHidden =
                HideColumn<PortalGeniusLayer>(x => !string.IsNullOrEmpty(x.GlobalIdField), items);
            grid.Columns[18].IsHidden =
                HideColumn<PortalGeniusLayer>(x => !string.IsNullOrEmpty(x.ObjectIdField), items);
            grid.Columns[19].IsHidden =
                HideColumn<PortalGeniusLayer>(x => !string.IsNullOrEmpty(x.TypeIdField), items);
            grid.Columns[20].IsHidden =
                HideColumn<PortalGeniusLayer>(x => !string.IsNullOrEmpty(x.UniqueField), items);
        }
    }
}
