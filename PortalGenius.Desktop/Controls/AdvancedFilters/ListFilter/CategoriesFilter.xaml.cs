/*
 * Wraps a ListBox of category strings and owns a CategoriesFilterViewModel set as its DataContext.
 * Setting Categories to a non-null list replaces the view model's ListItems. The list's selection
 * changes are mirrored into SelectedListItems, and a Reset of that collection, which Clear raises,
 * unselects every row in the ListBox.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;

using gardaNix.PortalGenius.Desktop.Controls.AdvancedFilters.ViewModels;

namespace gardaNix.PortalGenius.Desktop.Controls.AdvancedFilters.ListFilter
{
    public partial class CategoriesFilter : UserControl
    {
        public static readonly DependencyProperty CategoriesProperty = DependencyProperty.Register(nameof(Categories), typeof(List<string>), typeof(CategoriesFilter), new PropertyMetadata(OnCategoriesSet));

        public List<string> Categories
        {
            get => (List<string>)GetValue(CategoriesProperty);
            set => SetValue(CategoriesProperty, value);
        }

        private static void OnCategoriesSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Relies on the constructor's DataContext; a different DataContext makes this cast
            // fail.
            var viewModel = (CategoriesFilterViewModel)((CategoriesFilter)d).DataContext;
            // A null list leaves the previously shown categories in place.
            if (e.NewValue != null)
                viewModel.ListItems = (List<string>)e.NewValue;
        }

        public CategoriesFilter()
        {
            InitializeComponent();
            // Set before any Categories assignment can occur, since the callback depends on it.
            DataContext = new CategoriesFilterViewModel();
            ((CategoriesFilterViewModel)DataContext).SelectedListItems.CollectionChanged += (_, e) => { if (e.Action == NotifyCollectionChangedAction.Reset) listBox.UnselectAll(); };
        }

        /// <summary>
        /// A ListBox's selection cannot be bound, so its changes are copied into the view model's
        /// selection; clearing that selection (above) clears the list's.
        /// </summary>
        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var viewModel = (CategoriesFilterViewModel)DataContext;
            // Deselected categories are removed before newly selected ones are added, each step
            // raising its own collection change in the view model.
            foreach (string x in e.RemovedItems) viewModel.SelectedListItems.Remove(x);
            foreach (string x in e.AddedItems) viewModel.SelectedListItems.Add(x);
        }
    }
}
