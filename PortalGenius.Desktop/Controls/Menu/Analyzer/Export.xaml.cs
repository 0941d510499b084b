/*
 * Passes the data an export needs from a parent into this ribbon tab's ExportViewModel: the
 * project, the selected grid, and the lists of users, groups and items. The constructor installs
 * that view model as DataContext and then sets SelectedGrid. Each dependency property's change
 * callback copies the new value to the corresponding view model property. The callbacks depend on
 * DataContext remaining the ExportViewModel.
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
    /// Interaction logic for Export.xaml
    /// </summary>
    public partial class Export : Syncfusion.Windows.Tools.Controls.RibbonTab
    {
        public Export()
        {
            InitializeComponent();
            
            // Must come before the SelectedGrid assignment and any other property change, because
            // every callback reads DataContext.
            DataContext = new ExportViewModel();
            // The registered default is already GridType.Groups, so this assignment leaves the
            // effective value unchanged and OnSelectedGridSet does not run here. The view model
            // only hears about the grid once a different value is set.
            SelectedGrid = GridType.Groups;
        }
        public List<PortalGeniusUser> Users
        {
            get { return (List<PortalGeniusUser>)GetValue(UsersProperty); }
            set { SetValue(UsersProperty, value); }
        }
        /// <summary>
        /// Exposed as PortalGeniusItems to match the registered name, while the view model property
        /// it feeds is named Items.
        /// </summary>
        public List<PortalGeniusItem> PortalGeniusItems
        {
            get { return (List<PortalGeniusItem>)GetValue(ItemsProperty); }
            set { SetValue(ItemsProperty, value); }
        }

        public List<PortalGeniusGroup> Groups
        {
            get { return (List<PortalGeniusGroup>)GetValue(GroupsProperty); }
            set { SetValue(GroupsProperty, value); }
        }
        public PortalGeniusProject Project
        {
            get { return (PortalGeniusProject)GetValue(PortalGeniusProjectProperty); }
            set { SetValue(PortalGeniusProjectProperty, value); }
        }

        public GridType SelectedGrid
        {

            get { return (GridType)GetValue(SelectedGridProperty); }
            set { SetValue(SelectedGridProperty, value); }
        }


        public static readonly DependencyProperty PortalGeniusProjectProperty =
        DependencyProperty.Register("Project", typeof(PortalGeniusProject), typeof(Export), new PropertyMetadata(default(PortalGeniusProject), OnProjectSet));

        /// <summary>
        /// Defaults to GridType.Groups, the same value the constructor assigns.
        /// </summary>
        public static readonly DependencyProperty SelectedGridProperty =
         DependencyProperty.Register("SelectedGrid", typeof(GridType), typeof(Export), new PropertyMetadata(GridType.Groups, OnSelectedGridSet));

        /// <summary>
        /// List properties notify only when a different list reference, or null, is assigned.
        /// Changes made inside an existing list do not reach the view model through these
        /// callbacks.
        /// </summary>
        public static readonly DependencyProperty UsersProperty =
            DependencyProperty.Register("Users", typeof(List<PortalGeniusUser>), typeof(Export), new PropertyMetadata(default(List<PortalGeniusUser>), OnUsersSet));

        public static readonly DependencyProperty GroupsProperty =
        DependencyProperty.Register("Groups", typeof(List<PortalGeniusGroup>), typeof(Export), new PropertyMetadata(default(List<PortalGeniusGroup>), OnGroupsSet));

        public static readonly DependencyProperty ItemsProperty =
             DependencyProperty.Register("PortalGeniusItems", typeof(List<PortalGeniusItem>), typeof(Export), new PropertyMetadata(default(List<PortalGeniusItem>), OnItemsSet));

        /// <summary>
        /// d is the Export instance whose property changed. The new project, which may be null, is
        /// cast and passed on.
        /// </summary>
        private static void OnProjectSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as Export;
            var vm = control.DataContext as ExportViewModel;
            vm.Project = (PortalGeniusProject)e.NewValue;
        }

        private static void OnSelectedGridSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as Export;
            var vm = control.DataContext as ExportViewModel;
            vm.SelectedGrid = (GridType)e.NewValue;
        }

        private static void OnUsersSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as Export;
            var vm = control.DataContext as ExportViewModel;
            vm.Users = (List<PortalGeniusUser>)e.NewValue;
        }

        private static void OnGroupsSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as Export;
            var vm = control.DataContext as ExportViewModel;
            vm.Groups = (List<PortalGeniusGroup>)e.NewValue;
        }
        private static void OnItemsSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as Export;
            var vm = control.DataContext as ExportViewModel;
            vm.Items = (List<PortalGeniusItem>)e.NewValue;
        }
    }
}
