/*
 * Relays filter settings from a parent into this ribbon tab's own view model. The constructor
 * creates an AdvancedFiltersViewModel as DataContext. Each dependency property has a change
 * callback that copies the new value onto the same-named view model property: the users, groups
 * and items filter flags, the selected grid, and the tag and category lists. Values flow one way
 * only, from this control to the view model, and nothing here reads them back. Every callback
 * casts DataContext to AdvancedFiltersViewModel, so the view model assigned in the constructor
 * must still be the DataContext whenever a property changes.
 */
using MvvmCross;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using gardaNix.PortalGenius.Desktop.Controls.Menu.Analyzer.ViewModels;
using gardaNix.PortalGenius.Desktop.Domain;
using gardaNix.PortalGenius.Domain;

namespace gardaNix.PortalGenius.Desktop.Controls.Menu.Analyzer
{
    /// <summary>
    /// Interaction logic for AdvancedFilters.xaml
    /// </summary>
    public partial class AdvancedFilters : Syncfusion.Windows.Tools.Controls.RibbonTab
    {
        public AdvancedFilters()
        {
            InitializeComponent();
            // Set here, before any parent binding or setter can change the properties below,
            // because every change callback reads this DataContext.
            DataContext = new AdvancedFiltersViewModel();
        }
        
        /// <summary>
        /// This is only the CLR wrapper: WPF bindings call GetValue and SetValue directly, so logic
        /// added to these accessors would be skipped. Keep any forwarding in the change callbacks.
        /// </summary>
        public bool UsersFiltered
        {
            get { return (bool)GetValue(UsersFilteredProperty); }
            set { SetValue(UsersFilteredProperty, value); }
        }

        public bool GroupsFiltered
        {
            get { return (bool)GetValue(GroupsFilteredProperty); }
            set { SetValue(GroupsFilteredProperty, value); }
        }
        public bool ItemsFiltered
        {

            get { return (bool)GetValue(ItemsFilteredProperty); }
            set { SetValue(ItemsFilteredProperty, value); }
        }
        public GridType SelectedGrid
        {

            get { return (GridType)GetValue(SelectedGridProperty); }
            set { SetValue(SelectedGridProperty, value); }
        }

        
        /// <summary>
        /// The default is default(GridType), and WPF invokes OnSelectedGridSet only when the
        /// effective value changes. The view model is therefore not notified until a value other
        /// than the default is first set.
        /// </summary>
        public static readonly DependencyProperty SelectedGridProperty =
         DependencyProperty.Register("SelectedGrid", typeof(GridType), typeof(AdvancedFilters), new PropertyMetadata(default(GridType), OnSelectedGridSet));

        public static readonly DependencyProperty ItemsFilteredProperty =
         DependencyProperty.Register("ItemsFiltered", typeof(bool), typeof(AdvancedFilters), new PropertyMetadata(default(bool), OnItemsFilteredSet));

        public static readonly DependencyProperty UsersFilteredProperty =
        DependencyProperty.Register("UsersFiltered", typeof(bool), typeof(AdvancedFilters), new PropertyMetadata(default(bool), OnUsersFilteredSet));

        public static readonly DependencyProperty GroupsFilteredProperty =
        DependencyProperty.Register("GroupsFiltered", typeof(bool), typeof(AdvancedFilters), new PropertyMetadata(default(bool), OnGroupsFilteredSet));



        /// <summary>
        /// WPF calls this with the control whose property changed as d and the new value boxed in
        /// e.NewValue, which is unboxed to bool for the view model.
        /// </summary>
        private static void OnUsersFilteredSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as AdvancedFilters;
            var vm = control.DataContext as AdvancedFiltersViewModel;
            vm.UsersFiltered = (bool)e.NewValue;
        }

        private static void OnItemsFilteredSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as AdvancedFilters;
            var vm = control.DataContext as AdvancedFiltersViewModel;
            vm.ItemsFiltered = (bool)e.NewValue;
        }

        private static void OnGroupsFilteredSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as AdvancedFilters;
            var vm = control.DataContext as AdvancedFiltersViewModel;
            vm.GroupsFiltered = (bool)e.NewValue;
        }


        private static void OnSelectedGridSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as AdvancedFilters;
            var vm = control.DataContext as AdvancedFiltersViewModel;
            vm.SelectedGrid = (GridType)e.NewValue;
        }


        public List<string> Tags
        {
            get { return (List<string>)GetValue(TagsProperty); }
            set { SetValue(TagsProperty, value); }
        }


        /// <summary>
        /// Changes are detected by reference. Adding or removing strings in the same List does not
        /// invoke OnTagsSet; only assigning a different list, or null, does.
        /// </summary>
        public static readonly DependencyProperty TagsProperty =
        DependencyProperty.Register("Tags", typeof(List<string>), typeof(AdvancedFilters), new PropertyMetadata(default(List<string>), OnTagsSet));

        private static void OnTagsSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as AdvancedFilters;
            var vm = control.DataContext as AdvancedFiltersViewModel;
            // Hands over the list reference taken from e.NewValue, so a later in-place change to
            // that list raises no further callback here.
            vm.Tags = (List<string>)e.NewValue;
        }

        public List<string> Categories
        {
            get { return (List<string>)GetValue(CategoriesProperty); }
            set { SetValue(CategoriesProperty, value); }
        }


        public static readonly DependencyProperty CategoriesProperty =
        DependencyProperty.Register("Categories", typeof(List<string>), typeof(AdvancedFilters), new PropertyMetadata(default(List<string>), OnCategoriesSet));

        private static void OnCategoriesSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as AdvancedFilters;
            var vm = control.DataContext as AdvancedFiltersViewModel;
            vm.Categories = (List<string>)e.NewValue;
        }
    }
}
