/*
 * Wraps a ListBox of tag strings backed by its own TagsFilterViewModel. A non-null Tags list
 * replaces the view model's ListItems. Row selection changes are copied into SelectedListItems,
 * and a Reset of that collection unselects the ListBox again.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;

using gardaNix.PortalGenius.Desktop.Controls.AdvancedFilters.ViewModels;

namespace gardaNix.PortalGenius.Desktop.Controls.AdvancedFilters.ListFilter
{
    public partial class TagsFilter : UserControl
    {
        public static readonly DependencyProperty TagsProperty = DependencyProperty.Register(nameof(Tags), typeof(List<string>), typeof(TagsFilter), new PropertyMetadata(OnTagsSet));

        public List<string> Tags
        {
            get => (List<string>)GetValue(TagsProperty);
            set => SetValue(TagsProperty, value);
        }

        private static void OnTagsSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Cast assumes DataContext is still the view model assigned in the constructor.
            var viewModel = (TagsFilterViewModel)((TagsFilter)d).DataContext;
            // Null is skipped, keeping the earlier tag list.
            if (e.NewValue != null)
                viewModel.ListItems = (List<string>)e.NewValue;
        }

        public TagsFilter()
        {
            InitializeComponent();
            // Needs to happen before Tags is set, because the callback reads DataContext.
            DataContext = new TagsFilterViewModel();
            ((TagsFilterViewModel)DataContext).SelectedListItems.CollectionChanged += (_, e) => { if (e.Action == NotifyCollectionChangedAction.Reset) listBox.UnselectAll(); };
        }

        /// <summary>
        /// A ListBox's selection cannot be bound, so its changes are copied into the view model's
        /// selection; clearing that selection (above) clears the list's.
        /// </summary>
        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var viewModel = (TagsFilterViewModel)DataContext;
            // Each removal and addition changes SelectedListItems one item at a time, so the view
            // model reacts to every step.
            foreach (string x in e.RemovedItems) viewModel.SelectedListItems.Remove(x);
            foreach (string x in e.AddedItems) viewModel.SelectedListItems.Add(x);
        }
	}
}
