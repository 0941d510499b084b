// Stand-in for Syncfusion's SfTreeGrid (no registry serves it): only the members the desktop program uses, built on
// WPF's DataGrid. The tree (ItemsSource roots, children under ChildPropertyName) is shown expanded, one row a node.
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using Syncfusion.Data;
using Syncfusion.UI.Xaml.ScrollAxis;

namespace Syncfusion.UI.Xaml.ScrollAxis
{
    public struct RowColumnIndex
    {
        public RowColumnIndex(int rowIndex, int columnIndex)
        {
            RowIndex = rowIndex;
            ColumnIndex = columnIndex;
        }

        public int RowIndex { get; }

        public int ColumnIndex { get; }
    }
}

namespace Syncfusion.UI.Xaml.TreeGrid
{
    /// <summary>One row of the tree: its data object and its depth (0 for a root).</summary>
    public class TreeNode
    {
        internal TreeNode(object item, int level)
        {
            Item = item;
            Level = level;
        }

        public object Item { get; }

        public int Level { get; }
    }

    /// <summary>The columns [Left, Right] of row Top..Bottom shown as one cell.</summary>
    public class TreeGridCoveredCellInfo
    {
        public TreeGridCoveredCellInfo(int left, int right, int rowIndex)
        {
            Left = left;
            Right = right;
            Top = rowIndex;
            Bottom = rowIndex;
        }

        public int Left { get; }

        public int Right { get; }

        public int Top { get; }

        public int Bottom { get; }
    }

    public class TreeGridQueryCoveredRangeEventArgs : EventArgs
    {
        public TreeGridQueryCoveredRangeEventArgs(RowColumnIndex rowColumnIndex)
        {
            RowColumnIndex = rowColumnIndex;
        }

        public RowColumnIndex RowColumnIndex { get; }

        public TreeGridCoveredCellInfo Range { get; set; }

        public bool Handled { get; set; }
    }

    /// <summary>
    /// A tree grid: ItemsSource holds the roots, ChildPropertyName names each node's children. Rows are numbered from 1
    /// (row 0 is the header). QueryCoveredRange is raised as each row is shown; a handled range is kept in CoveredRanges
    /// (this stand-in draws its cells unmerged).
    /// </summary>
    public class SfTreeGrid : DataGrid
    {
        private readonly List<TreeNode> _nodes = new();
        private GridCollectionView _view;

        public static new readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
            nameof(ItemsSource), typeof(IEnumerable), typeof(SfTreeGrid), new PropertyMetadata(null, (d, _) => ((SfTreeGrid)d).Rebuild()));

        public SfTreeGrid()
        {
            CanUserAddRows = false;
            LoadingRow += (_, e) =>
            {
                var args = new TreeGridQueryCoveredRangeEventArgs(new RowColumnIndex(e.Row.GetIndex() + 1, 0));
                QueryCoveredRange?.Invoke(this, args);
                if (args.Handled && args.Range != null)
                {
                    CoveredRanges[args.RowColumnIndex.RowIndex] = args.Range;
                }
            };
        }

        public new IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public string ChildPropertyName { get; set; }

        /// <summary>The view of the shown rows' data objects; null while there is no ItemsSource.</summary>
        public ICollectionViewAdv View => _view;

        public Dictionary<int, TreeGridCoveredCellInfo> CoveredRanges { get; } = new();

        public event EventHandler<TreeGridQueryCoveredRangeEventArgs> QueryCoveredRange;

        internal TreeNode GetNode(int rowIndex)
        {
            var item = rowIndex >= 1 && rowIndex <= Items.Count ? Items[rowIndex - 1] : null;
            return _nodes.FirstOrDefault(x => ReferenceEquals(x.Item, item));
        }

        private void Rebuild()
        {
            _nodes.Clear();
            CoveredRanges.Clear();
            if (ItemsSource != null)
            {
                foreach (var root in ItemsSource)
                {
                    AddNode(root, 0);
                }
            }
            base.ItemsSource = ItemsSource == null ? null : _nodes.Select(x => x.Item).ToList();
            _view = ItemsSource == null ? null : new GridCollectionView(Items, _ => true);
        }

        private void AddNode(object item, int level)
        {
            _nodes.Add(new TreeNode(item, level));
            var children = string.IsNullOrEmpty(ChildPropertyName) ? null : item?.GetType().GetProperty(ChildPropertyName)?.GetValue(item) as IEnumerable;
            foreach (var child in children ?? Array.Empty<object>())
            {
                AddNode(child, level + 1);
            }
        }
    }

    public static class TreeGridIndexResolver
    {
        /// <summary>The node shown in the row (rows count from 1), or null.</summary>
        public static TreeNode GetNodeAtRowIndex(SfTreeGrid treeGrid, int rowIndex) => treeGrid.GetNode(rowIndex);
    }
}
