/*
 * Hosts the data store information view and supplies the items it shows. The constructor makes a
 * DatastoreInformationViewModel the DataContext, which the grid behaviors and OnItemsSet rely on.
 * Setting the Items dependency property passes the new list on to the view model's Items and then
 * updates which grid columns are visible.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Syncfusion.UI.Xaml.TreeGrid;
using gardaNix.PortalGenius.Desktop.Controls.DataStoreInformation.Domain;
using gardaNix.PortalGenius.Desktop.Controls.DataStoreInformation.ViewModels;
using gardaNix.PortalGenius.Domain;

namespace gardaNix.PortalGenius.Desktop.Controls.DataStoreInformation
{
    /// <summary>
    /// Interaction logic for DatastoreInformation.xaml
    /// </summary>
    public partial class DatastoreInformation
    {
        public static readonly DependencyProperty ItemsProperty = DependencyProperty.Register(nameof(Items),
            typeof(List<PortalGeniusItem>), typeof(DatastoreInformation), new PropertyMetadata(null, OnItemsSet));

        public DatastoreInformation()
        {
            InitializeComponent();
            DataContext = new DatastoreInformationViewModel();
        }

        private void SetVisibilityColumns()
        {
            // The first column is shown only when at least one item is a view; a list whose items
            // all have IsView false hides it.
            dataGrid.Columns[0].IsHidden = !HasAnyValue(x => x.IsView);
        }

        private bool HasAnyValue(Func<PortalGeniusItem, bool> test)
        {
            // A null Items list counts as having no matching value.
            return Items != null && Items.Any(test);
        }

        private void datagrid_ItemsSourceChanged(object sender, Syncfusion.UI.Xaml.Grid.GridItemsSourceChangedEventArgs e)
        {
        }

        public List<PortalGeniusItem> Items
        {
            set => SetValue(ItemsProperty, value);
            get => (List<PortalGeniusItem>)GetValue(ItemsProperty);
        }

        private static void OnItemsSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var self = (DatastoreInformation)d;
            ((DatastoreInformationViewModel)self.DataContext).Items =
                e.NewValue as List<PortalGeniusItem>;

            // When Items is set to null the view model still receives null, but column visibility
            // keeps its last state.
            if (self.Items != null)
            {
                self.SetVisibilityColumns();
            }
        }

        private void dataGrid_FilterChanged(object sender, Syncfusion.UI.Xaml.Grid.GridFilterEventArgs e)
        {
           
        }
    }
}
