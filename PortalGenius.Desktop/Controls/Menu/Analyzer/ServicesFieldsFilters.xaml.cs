/*
 * Ribbon tab that installs a ServicesFieldsFiltersViewModel as DataContext and copies each new
 * SelectedGrid value from its dependency property into that view model.
 */
using MvvmCross;
using System.Windows;
using System.Windows.Controls;
using gardaNix.PortalGenius.Desktop.Controls.Menu.Analyzer.ViewModels;
using gardaNix.PortalGenius.Desktop.Domain;
using gardaNix.PortalGenius.Domain;

namespace gardaNix.PortalGenius.Desktop.Controls.Menu.Analyzer
{
    /// <summary>
    /// Interaction logic for ServicesFieldsFilters.xaml
    /// </summary>
    public partial class ServicesFieldsFilters : Syncfusion.Windows.Tools.Controls.RibbonTab
    {
        public ServicesFieldsFilters()
        {
            InitializeComponent();
            DataContext = new ServicesFieldsFiltersViewModel();
        }
        
        public GridType SelectedGrid
        {

            get { return (GridType)GetValue(SelectedGridProperty); }
            set { SetValue(SelectedGridProperty, value); }
        }


        /// <summary>
        /// OnSelectedGridSet runs only when the effective value changes, so nothing reaches the
        /// view model while SelectedGrid stays at default(GridType).
        /// </summary>
        public static readonly DependencyProperty SelectedGridProperty =
         DependencyProperty.Register("SelectedGrid", typeof(GridType), typeof(ServicesFieldsFilters), new PropertyMetadata(default(GridType), OnSelectedGridSet));

        
        /// <summary>
        /// Relies on DataContext still being the view model set in the constructor. The cast to
        /// GridType matches the registered property type.
        /// </summary>
        private static void OnSelectedGridSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as ServicesFieldsFilters;
            var vm = control.DataContext as ServicesFieldsFiltersViewModel;
            vm.SelectedGrid = (GridType)e.NewValue;
        }
    }
}
