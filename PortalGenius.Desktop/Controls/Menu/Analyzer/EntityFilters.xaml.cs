/*
 * Forwards filter state from a parent into this ribbon tab's EntityFiltersViewModel. The
 * constructor sets a new view model as DataContext. Each dependency property has a change callback
 * that writes the new value to the matching view model property: the users, groups and items
 * filter flags, the selected grid, and a list of groups. Data moves one way, from control to view
 * model, and the callbacks rely on DataContext still being that view model when a property
 * changes.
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
    /// Interaction logic for EntityFilters.xaml
    /// </summary>
    public partial class EntityFilters : Syncfusion.Windows.Tools.Controls.RibbonTab
    {
        public EntityFilters()
        {
            InitializeComponent();
            // Assigned before any property below can change, since each change callback casts
            // DataContext to EntityFiltersViewModel.
            DataContext = new EntityFiltersViewModel();
        }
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
        /// Bindings set this through SetValue directly, so keep any extra handling in OnGroupsSet
        /// rather than in these accessors.
        /// </summary>
        public List<PortalGeniusGroup> Groups
        {
            get { return (List<PortalGeniusGroup>)GetValue(GroupsProperty); }
            set { SetValue(GroupsProperty, value); }
        }

        /// <summary>
        /// OnGroupsSet fires only when a different list reference is assigned. Adding or removing
        /// groups in the existing list does not notify the view model.
        /// </summary>
        public static readonly DependencyProperty GroupsProperty =
        DependencyProperty.Register("Groups", typeof(List<PortalGeniusGroup>), typeof(EntityFilters), new PropertyMetadata(default(List<PortalGeniusGroup>), OnGroupsSet));

        private static void OnGroupsSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as EntityFilters;
            var vm = control.DataContext as EntityFiltersViewModel;
            vm.Groups = (List<PortalGeniusGroup>)e.NewValue;
        }

        /// <summary>
        /// With default(GridType) as the default, no callback runs until SelectedGrid first takes a
        /// different value. Until then the view model keeps its own initial grid.
        /// </summary>
        public static readonly DependencyProperty SelectedGridProperty =
         DependencyProperty.Register("SelectedGrid", typeof(GridType), typeof(EntityFilters), new PropertyMetadata(default(GridType), OnSelectedGridSet));

        public static readonly DependencyProperty ItemsFilteredProperty =
         DependencyProperty.Register("ItemsFiltered", typeof(bool), typeof(EntityFilters), new PropertyMetadata(default(bool), OnItemsFilteredSet));

        public static readonly DependencyProperty UsersFilteredProperty =
        DependencyProperty.Register("UsersFiltered", typeof(bool), typeof(EntityFilters), new PropertyMetadata(default(bool), OnUsersFilteredSet));

        public static readonly DependencyProperty GroupsFilteredProperty =
        DependencyProperty.Register("GroupsFiltered", typeof(bool), typeof(EntityFilters), new PropertyMetadata(default(bool), OnGroupsFilteredSet));



        /// <summary>
        /// e.NewValue holds the boxed bool. The unboxing cast matches the typeof(bool)
        /// registration, which WPF enforces on SetValue.
        /// </summary>
        private static void OnUsersFilteredSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as EntityFilters;
            var vm = control.DataContext as EntityFiltersViewModel;
            vm.UsersFiltered = (bool)e.NewValue;
        }

        private static void OnItemsFilteredSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as EntityFilters;
            var vm = control.DataContext as EntityFiltersViewModel;
            vm.ItemsFiltered = (bool)e.NewValue;
        }

        private static void OnGroupsFilteredSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as EntityFilters;
            var vm = control.DataContext as EntityFiltersViewModel;
            vm.GroupsFiltered = (bool)e.NewValue;
        }


        private static void OnSelectedGridSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as EntityFilters;
            var vm = control.DataContext as EntityFiltersViewModel;
            vm.SelectedGrid = (GridType)e.NewValue;
        }
    }
}
