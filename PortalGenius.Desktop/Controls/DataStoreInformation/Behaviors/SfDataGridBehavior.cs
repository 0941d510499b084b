/*
 * Connects an SfDataGrid to the services filter of its DatastoreInformationViewModel. When the
 * grid loads, the behavior hands its refresh method to the view model's ServicesFilterChanged
 * delegate. The view model calls that delegate when the selected tree item changes, and the grid
 * then reapplies ServiceInformationPredicate to its view.
 */
using Microsoft.Xaml.Behaviors;
using Syncfusion.UI.Xaml.Grid;
using System.Windows;
using gardaNix.PortalGenius.Desktop.Controls.DataStoreInformation.ViewModels;

namespace gardaNix.PortalGenius.Desktop.Controls.DataStoreInformation.Behaviors
{
    internal class SfDataGridBehavior : Behavior<SfDataGrid>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Loaded += AssociatedObject_Loaded;
        }

        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            // The hook is installed only if the DataContext already holds the view model at load
            // time.
            var viewModel = AssociatedObject.DataContext as DatastoreInformationViewModel;

            if (viewModel != null)
            {
                viewModel.ServicesFilterChanged = OnFilterChanged;
            }
        }

        private void OnFilterChanged()
        {
            var grid = AssociatedObject;
            var viewModel = AssociatedObject.DataContext as DatastoreInformationViewModel;

            // Until the grid has built its view there is nothing to filter, so the call does
            // nothing.
            if (grid.View != null)
            {
                grid.View.Filter = viewModel.ServiceInformationPredicate;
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
