/*
 * Connects an SfTreeGrid to the data store filter of its DatastoreInformationViewModel. On load it
 * assigns its refresh method to DataStoresFilterChanged, which the view model calls when the
 * selected service changes. The tree grid then reapplies DataStoreInformationPredicate to its view
 * and refreshes the filter.
 */
using Microsoft.Xaml.Behaviors;
using Syncfusion.UI.Xaml.TreeGrid;
using System.Windows;
using gardaNix.PortalGenius.Desktop.Controls.DataStoreInformation.ViewModels;

namespace gardaNix.PortalGenius.Desktop.Controls.DataStoreInformation.Behaviors
{
    internal class SfTreeGridBehavior : Behavior<SfTreeGrid>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Loaded += AssociatedObject_Loaded;
        }

        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            var viewModel = AssociatedObject.DataContext as DatastoreInformationViewModel;

            // The refresh is wired up only if the view model is already the DataContext when the
            // tree grid loads.
            if (viewModel != null)
            {
                viewModel.DataStoresFilterChanged = OnFilterChanged;
            }
        }

        private void OnFilterChanged()
        {
            var grid = AssociatedObject;
            var viewModel = AssociatedObject.DataContext as DatastoreInformationViewModel;

            if (grid.View != null)
            {
                // The predicate is assigned again before RefreshFilter, so the view reruns it
                // against the view model's current selection.
                grid.View.Filter = viewModel.DataStoreInformationPredicate;
                grid.View.RefreshFilter();
            }
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.Loaded -= AssociatedObject_Loaded;
        }
    }
}
