/*
 * Wraps a ListBox of portal groups and creates its own GroupsFilterViewModel as DataContext. The
 * Groups dependency property pushes each non-null list it receives into the view model's
 * ListItems. User selection flows from the ListBox into the view model's SelectedListItems. A
 * Reset on that collection, which Clear raises, unselects every row so the list and the view model
 * stay in step.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;

using gardaNix.PortalGenius.Desktop.Controls.AdvancedFilters.ViewModels;
using gardaNix.PortalGenius.Domain;

namespace gardaNix.PortalGenius.Desktop.Controls.AdvancedFilters.GroupsFilter
{
    public partial class GroupsFilter : UserControl
    {
        public static readonly DependencyProperty GroupsProperty = DependencyProperty.Register(nameof(Groups), typeof(List<PortalGeniusGroup>), typeof(GroupsFilter), new PropertyMetadata(OnGroupsSet));

        public List<PortalGeniusGroup> Groups
        {
            get => (List<PortalGeniusGroup>)GetValue(GroupsProperty);
            set => SetValue(GroupsProperty, value);
        }

        private static void OnGroupsSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Assumes the DataContext is still the view model created in the constructor;
            // assigning another DataContext would make this cast throw.
            var viewModel = (GroupsFilterViewModel)((GroupsFilter)d).DataContext;
            // A null value is ignored, so the previous list stays in the view model.
            if (e.NewValue != null)
                viewModel.ListItems = (List<PortalGeniusGroup>)e.NewValue;
        }

        public GroupsFilter()
        {
            InitializeComponent();
            // Must run before Groups is first set, since the property callback reads this
            // DataContext.
            DataContext = new GroupsFilterViewModel();
            ((GroupsFilterViewModel)DataContext).SelectedListItems.CollectionChanged += (_, e) => { if (e.Action == NotifyCollectionChangedAction.Reset) listBox.UnselectAll(); };
        }

        /// <summary>
        /// A ListBox's selection cannot be bound, so its changes are copied into the view model's
        /// selection; clearing that selection (above) clears the list's.
        /// </summary>
        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var viewModel = (GroupsFilterViewModel)DataContext;
            // Removals run before additions, so a selection swap leaves the collection holding
            // only the new rows and each change raises its own CollectionChanged.
            foreach (PortalGeniusGroup x in e.RemovedItems) viewModel.SelectedListItems.Remove(x);
            foreach (PortalGeniusGroup x in e.AddedItems) viewModel.SelectedListItems.Add(x);
        }
    }
}
