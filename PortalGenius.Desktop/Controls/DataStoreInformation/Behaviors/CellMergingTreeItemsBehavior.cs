/*
 * Merges cells in an SfTreeGrid row according to the kind of DataStoreInformation item that the
 * row shows. The behavior subscribes to QueryCoveredRange when it is attached and unsubscribes
 * when it is detached. For each queried row it resolves the tree node, reads the item's
 * TreeItemType, sets a covered range across the chosen columns of that row and marks the event
 * handled.
 */
using Microsoft.Xaml.Behaviors;
using Syncfusion.UI.Xaml.TreeGrid;

namespace gardaNix.PortalGenius.Desktop.Controls.DataStoreInformation.Behaviors
{
    using gardaNix.PortalGenius.Desktop.Controls.DataStoreInformation.Domain;

    internal class CellMergingTreeItemsBehavior : Behavior<SfTreeGrid>
    {
        protected override void OnAttached()
        {
            AssociatedObject.QueryCoveredRange += AssociatedObject_QueryCoveredRange;
            base.OnAttached();
        }

        public void AssociatedObject_QueryCoveredRange(object sender, TreeGridQueryCoveredRangeEventArgs e)
        {
            // A row that resolves to no node returns early and is left unmerged.
            var node = TreeGridIndexResolver.GetNodeAtRowIndex(AssociatedObject, e.RowColumnIndex.RowIndex);

            if (node == null)
            {
                return;
            }

            var item = node.Item as DataStoreInformation;

            switch (item.TreeItemType)
            {
                case TreeItemType.DataStore:
                    {
                        // The start column is the enum value itself, so a DataStore row (0) is
                        // covered from column 0 and a Table row (1) from column 1, each up to the
                        // column count.
                        e.Range = new TreeGridCoveredCellInfo((int)item.TreeItemType,
                            AssociatedObject.Columns.Count, e.RowColumnIndex.RowIndex);

                        e.Handled = true;

                        break;
                    }
                case TreeItemType.Table:
                    {
                        e.Range = new TreeGridCoveredCellInfo((int)item.TreeItemType,
                            AssociatedObject.Columns.Count, e.RowColumnIndex.RowIndex);

                        e.Handled = true;

                        break;
                    }
                case TreeItemType.Field:
                    {
                        // Field and Service rows use fixed spans, columns 5 to 7 and 0 to 4. An
                        // Unknown item matches no case, so the event stays unhandled and the row
                        // is drawn unmerged.
                        e.Range = new TreeGridCoveredCellInfo(5, 7, e.RowColumnIndex.RowIndex);

                        e.Handled = true;

                        break;
                    }
                case TreeItemType.Service:
                    {
                        e.Range = new TreeGridCoveredCellInfo(0, 4, e.RowColumnIndex.RowIndex);

                        e.Handled = true;

                        break;
                    }
            }
        }

        protected override void OnDetaching()
        {
            AssociatedObject.QueryCoveredRange -= AssociatedObject_QueryCoveredRange;
            base.OnDetaching();
        }
    }
}
