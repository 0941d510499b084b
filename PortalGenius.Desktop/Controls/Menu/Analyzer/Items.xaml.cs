/*
 * Ribbon tab that creates an ItemsViewModel as its DataContext. It forwards each newly assigned
 * list of items from its PortalGeniusItems dependency property to that view model's Items.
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
    /// Interaction logic for Items.xaml
    /// </summary>
    public partial class Items : Syncfusion.Windows.Tools.Controls.RibbonTab
    {
        public Items()
        {
            InitializeComponent();
            // Set before the property can change, because OnItemsSet casts DataContext to
            // ItemsViewModel.
            DataContext = new ItemsViewModel();
        }
        public List<PortalGeniusItem> PortalGeniusItems
        {
            get { return (List<PortalGeniusItem>)GetValue(ItemsProperty); }
            set { SetValue(ItemsProperty, value); }
        }

        /// <summary>
        /// Registered as "PortalGeniusItems", the name bindings use. OnItemsSet runs only when a
        /// different list reference or null is assigned, not when the existing list is modified.
        /// </summary>
        public static readonly DependencyProperty ItemsProperty =
             DependencyProperty.Register("PortalGeniusItems", typeof(List<PortalGeniusItem>), typeof(Items), new PropertyMetadata(default(List<PortalGeniusItem>), OnItemsSet));

        private static void OnItemsSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as Items;
            var vm = control.DataContext as ItemsViewModel;
            vm.Items = (List<PortalGeniusItem>)e.NewValue;
        }
    }
}
