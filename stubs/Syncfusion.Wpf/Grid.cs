// Stand-in for Syncfusion's SfDataGrid and its data view (no registry serves them): only the members the desktop program
// uses, built on WPF's DataGrid. Columns are Syncfusion-style column objects (MappingName, IsHidden) that each hold the
// WPF column they show as; View is the grid's filtered and sorted view of its items.
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Syncfusion.Data;

namespace Syncfusion.Data
{
    /// <summary>One row of the view: the data object it shows.</summary>
    public class RecordEntry
    {
        public RecordEntry(object data)
        {
            Data = data;
        }

        public object Data { get; }
    }

    /// <summary>A column filter condition: the value a row's column must show.</summary>
    public class FilterPredicate
    {
        public object FilterValue { get; set; }
    }

    /// <summary>One value offered in a column's filter list.</summary>
    public class FilterElement
    {
        public object ActualValue { get; set; }

        public string DisplayText { get; set; }
    }

    public interface ICollectionViewAdv
    {
        /// <summary>The rows left after filtering, in display order.</summary>
        IList<RecordEntry> Records { get; }

        /// <summary>A row filter applied together with the column filters.</summary>
        Predicate<object> Filter { get; set; }

        void Refresh();

        void RefreshFilter();
    }

    /// <summary>The view over a grid's item collection; the grid's column filters are applied as well.</summary>
    internal class GridCollectionView : ICollectionViewAdv
    {
        private readonly ItemCollection _items;
        private readonly Func<object, bool> _columnFilter;
        private Predicate<object> _filter;

        internal GridCollectionView(ItemCollection items, Func<object, bool> columnFilter)
        {
            _items = items;
            _columnFilter = columnFilter;
        }

        public IList<RecordEntry> Records => _items.Cast<object>().Select(x => new RecordEntry(x)).ToList();

        public Predicate<object> Filter
        {
            get => _filter;
            set
            {
                _filter = value;
                Apply();
            }
        }

        public void Refresh() => _items.Refresh();

        public void RefreshFilter() => Apply();

        internal void Apply()
        {
            _items.Filter = x => (_filter == null || _filter(x)) && _columnFilter(x);
        }
    }
}

namespace Syncfusion.UI.Xaml.Grid
{
    /// <summary>A grid column: shows the property named by MappingName.</summary>
    public abstract class GridColumn
    {
        private string _mappingName;
        private string _headerText;
        private bool _isHidden;

        protected GridColumn(DataGridColumn column)
        {
            Column = column;
        }

        /// <summary>The WPF column this column shows as.</summary>
        internal DataGridColumn Column { get; }

        /// <summary>The column's filter conditions; a row passes when its value equals any of them.</summary>
        internal List<FilterPredicate> FilterPredicates { get; } = new();

        public string MappingName
        {
            get => _mappingName;
            set
            {
                _mappingName = value;
                Column.SortMemberPath = value;
                if (Column is DataGridBoundColumn bound)
                {
                    bound.Binding = new Binding(value);
                }
                Column.Header = _headerText ?? value;
            }
        }

        public string HeaderText
        {
            get => _headerText ?? _mappingName;
            set
            {
                _headerText = value;
                Column.Header = value;
            }
        }

        public bool IsHidden
        {
            get => _isHidden;
            set
            {
                _isHidden = value;
                Column.Visibility = value ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        /// <summary>Wraps a column the WPF grid generated itself.</summary>
        internal static GridColumn Wrap(DataGridColumn column)
        {
            GridColumn wrapper = column is DataGridCheckBoxColumn checkBox ? new GridCheckBoxColumn(checkBox) : new GridTextColumn(column);
            wrapper._mappingName = column.SortMemberPath;
            return wrapper;
        }
    }

    public class GridTextColumn : GridColumn
    {
        public GridTextColumn() : base(new DataGridTextColumn())
        {
        }

        internal GridTextColumn(DataGridColumn column) : base(column)
        {
        }
    }

    public class GridCheckBoxColumn : GridColumn
    {
        public GridCheckBoxColumn() : base(new DataGridCheckBoxColumn())
        {
        }

        internal GridCheckBoxColumn(DataGridCheckBoxColumn column) : base(column)
        {
        }
    }

    public class Columns : ObservableCollection<GridColumn>
    {
    }

    public class GridItemsSourceChangedEventArgs : EventArgs
    {
        public GridItemsSourceChangedEventArgs(object oldItemsSource, object newItemsSource)
        {
            OldItemsSource = oldItemsSource;
            NewItemsSource = newItemsSource;
        }

        public object OldItemsSource { get; }

        public object NewItemsSource { get; }
    }

    public class GridFilterEventArgs : EventArgs
    {
        public GridFilterEventArgs(GridColumn column, List<FilterPredicate> filterPredicates)
        {
            Column = column;
            FilterPredicates = filterPredicates;
        }

        public GridColumn Column { get; }

        /// <summary>The column's conditions; null when its filter was cleared.</summary>
        public List<FilterPredicate> FilterPredicates { get; }
    }

    public class GridFilterItemsPopulatedEventArgs : EventArgs
    {
        public GridFilterItemsPopulatedEventArgs(GridColumn column, List<FilterElement> itemsSource)
        {
            Column = column;
            ItemsSource = itemsSource;
        }

        public GridColumn Column { get; }

        /// <summary>The values offered in the column's filter list; handlers may change the list.</summary>
        public object ItemsSource { get; }
    }

    /// <summary>
    /// A data grid. With AllowFiltering, right-clicking a column header opens the column's filter list (its distinct
    /// values, as FilterElements; FilterItemsPopulated lets handlers change the list); choosing a value filters the column
    /// on it (FilterChanged), "(all)" clears the column's filter.
    /// </summary>
    public class SfDataGrid : DataGrid
    {
        private bool _syncingColumns;
        private GridCollectionView _view;

        public SfDataGrid()
        {
            // Like the real grid, it shows only the bound records: no new-row placeholder.
            CanUserAddRows = false;
            Columns.CollectionChanged += (_, _) =>
            {
                if (_syncingColumns)
                {
                    return;
                }
                _syncingColumns = true;
                base.Columns.Clear();
                foreach (var column in Columns)
                {
                    base.Columns.Add(column.Column);
                }
                _syncingColumns = false;
            };
            AddHandler(MouseRightButtonUpEvent, new System.Windows.Input.MouseButtonEventHandler(HeaderRightClicked), true);
        }

        public new Columns Columns { get; } = new();

        public bool AllowFiltering { get; set; }

        /// <summary>The grid's view of its items; null while it has no ItemsSource.</summary>
        public ICollectionViewAdv View => _view;

        public event EventHandler<GridItemsSourceChangedEventArgs> ItemsSourceChanged;

        public event EventHandler<GridFilterEventArgs> FilterChanged;

        public event EventHandler<GridFilterItemsPopulatedEventArgs> FilterItemsPopulated;

        /// <summary>Removes every column filter.</summary>
        public void ClearFilters()
        {
            foreach (var column in Columns.Where(x => x.FilterPredicates.Any()))
            {
                column.FilterPredicates.Clear();
            }
            _view?.Apply();
        }

        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);
            _view = newValue == null ? null : new GridCollectionView(Items, PassesColumnFilters);
            ItemsSourceChanged?.Invoke(this, new GridItemsSourceChangedEventArgs(oldValue, newValue));
        }

        /// <summary>Columns the WPF grid generated itself become Syncfusion-style columns too.</summary>
        protected override void OnAutoGeneratedColumns(EventArgs e)
        {
            base.OnAutoGeneratedColumns(e);
            _syncingColumns = true;
            Columns.Clear();
            foreach (var column in base.Columns)
            {
                Columns.Add(GridColumn.Wrap(column));
            }
            _syncingColumns = false;
        }

        private bool PassesColumnFilters(object item)
        {
            return Columns.Where(x => x.FilterPredicates.Any())
                          .All(column => column.FilterPredicates.Any(p => Shown(GetValue(item, column.MappingName)) == Shown(p.FilterValue)));
        }

        /// <summary>The value a column shows, compared as the text it shows (an int 0 matches a long 0).</summary>
        private static string Shown(object value) => value?.ToString() ?? string.Empty;

        /// <summary>Follows a dotted member path, such as Owner.Username or Layers.Count.</summary>
        private static object GetValue(object item, string path)
        {
            foreach (var name in path.Split('.'))
            {
                item = item?.GetType().GetProperty(name)?.GetValue(item);
            }
            return item;
        }

        private void HeaderRightClicked(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var header = FindHeader(e.OriginalSource as DependencyObject);
            var column = Columns.FirstOrDefault(x => x.Column == header?.Column);
            if (!AllowFiltering || column == null || ItemsSource == null)
            {
                return;
            }

            var elements = ItemsSource.Cast<object>()
                                      .Select(x => GetValue(x, column.MappingName))
                                      .Distinct()
                                      .Select(x => new FilterElement { ActualValue = x, DisplayText = Shown(x) })
                                      .ToList();
            FilterItemsPopulated?.Invoke(this, new GridFilterItemsPopulatedEventArgs(column, elements));

            var menu = new ContextMenu();
            var all = new MenuItem { Header = "(all)" };
            all.Click += (_, _) => SetColumnFilter(column, null);
            menu.Items.Add(all);
            foreach (var element in elements)
            {
                var menuItem = new MenuItem { Header = element.DisplayText };
                menuItem.Click += (_, _) => SetColumnFilter(column, new List<FilterPredicate> { new FilterPredicate { FilterValue = element.ActualValue } });
                menu.Items.Add(menuItem);
            }
            menu.IsOpen = true;
            e.Handled = true;
        }

        private void SetColumnFilter(GridColumn column, List<FilterPredicate> predicates)
        {
            column.FilterPredicates.Clear();
            if (predicates != null)
            {
                column.FilterPredicates.AddRange(predicates);
            }
            _view?.Apply();
            FilterChanged?.Invoke(this, new GridFilterEventArgs(column, predicates));
        }

        private static DataGridColumnHeader FindHeader(DependencyObject source)
        {
            while (source != null && source is not DataGridColumnHeader)
            {
                source = System.Windows.Media.VisualTreeHelper.GetParent(source);
            }
            return source as DataGridColumnHeader;
        }
    }
}
