/*
 * Ribbon tab whose constructor builds its DataViewModel from services resolved through the
 * MvvmCross IoC container and a local-database project service. It then forwards each new Project
 * value to that view model.
 */
using MvvmCross;
using System.Windows;
using System.Windows.Controls;
using gardaNix.PortalGenius.Desktop.Controls.Menu.Analyzer.ViewModels;
using gardaNix.PortalGenius.Desktop.Domain;
using gardaNix.PortalGenius.Database;
using gardaNix.PortalGenius.Domain;
using gardaNix.PortalGenius.DataServices;
using gardaNix.PortalGenius.Library.Services;

namespace gardaNix.PortalGenius.Desktop.Controls.Menu.Analyzer
{
    /// <summary>
    /// Interaction logic for Data.xaml
    /// </summary>
    public partial class Data : Syncfusion.Windows.Tools.Controls.RibbonTab
    {
        public Data()
        {

            InitializeComponent();

            // Needs the IoC container set up, with both interfaces registered, before this control
            // is constructed.
            var db = Mvx.IoCProvider.Resolve<IPortalGeniusLocalDatabase>();
            var portalDataService = Mvx.IoCProvider.Resolve<IPortalDataService>();
            var projectService = new LocalDatabaseProjectService(db, new VersionService());
            this.DataContext = new DataViewModel(projectService, portalDataService);
        }
        public PortalGeniusProject Project
        {
            get { return (PortalGeniusProject)GetValue(PortalGeniusProjectProperty); }
            set { SetValue(PortalGeniusProjectProperty, value); }
        }


        /// <summary>
        /// Registered under the name "Project", matching the CLR wrapper, which is the name XAML
        /// bindings use even though the field name differs. OnProjectSet runs only when a different
        /// project instance, or null, replaces the current one.
        /// </summary>
        public static readonly DependencyProperty PortalGeniusProjectProperty =
        DependencyProperty.Register("Project", typeof(PortalGeniusProject), typeof(Data), new PropertyMetadata(default(PortalGeniusProject), OnProjectSet));

        private static void OnProjectSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as Data;
            var vm = control.DataContext as DataViewModel;
            vm.Project = (PortalGeniusProject)e.NewValue;
        }
    }
}
