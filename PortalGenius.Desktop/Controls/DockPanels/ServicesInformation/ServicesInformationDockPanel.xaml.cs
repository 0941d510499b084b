/*
 * Shows information about a selected service in a WPF dock panel. The parent supplies Service and
 * Project through dependency properties. Their change callbacks forward each value to the
 * control's own view model, which loads the service's attachments. SelectedTabIndex can be bound
 * by the XAML and is switched from anywhere in the application through a messenger message.
 */
using GalaSoft.MvvmLight.Messaging;
using System.Windows;
using System.Windows.Controls;
using gardaNix.PortalGenius.Desktop.Controls.DockPanels.ServicesInformation.ViewModels;
using gardaNix.PortalGenius.Desktop.Messages;
using gardaNix.PortalGenius.Domain;

namespace gardaNix.PortalGenius.Desktop.Controls.DockPanels.ServicesInformation
{
    /// <summary>
    /// Interaction logic for ServicesInformationDockPanel.xaml
    /// </summary>
    public partial class ServicesInformationDockPanel : UserControl
    {
        /// <summary>
        /// Same instance as DataContext; the static callbacks read it back through DataContext
        /// rather than this field.
        /// </summary>
        private readonly ServicesInformationDockPanelViewModel _vm;

        #region Dependency properties

        /// <summary>
        /// Registered under the name "Service", which is the name XAML bindings must use.
        /// OnServiceSet forwards each change.
        /// </summary>
        public static readonly DependencyProperty SelectedServiceProperty =
            DependencyProperty.Register("Service", typeof(PortalGeniusItem), typeof(ServicesInformationDockPanel),
                new PropertyMetadata(null, OnServiceSet));
        public static readonly DependencyProperty ProjectProperty =
            DependencyProperty.Register("Project", typeof(PortalGeniusProject), typeof(ServicesInformationDockPanel),
                new PropertyMetadata(null, OnProjectSet));
        /// <summary>
        /// Default 0 selects the first tab; there is no change callback, so only bindings react to
        /// it.
        /// </summary>
        public static readonly DependencyProperty SelectedTabIndexProperty =
            DependencyProperty.Register("SelectedTabIndex", typeof(int), typeof(ServicesInformationDockPanel),
            new PropertyMetadata(0));

        #endregion
        #region Properties

        public PortalGeniusItem Service
        {
            get => (PortalGeniusItem)GetValue(SelectedServiceProperty);
            set => SetValue(SelectedServiceProperty, value);
        }
        public PortalGeniusProject Project
        {
            get => (PortalGeniusProject)GetValue(ProjectProperty);
            set => SetValue(ProjectProperty, value);
        }
        
        public int SelectedTabIndex
        {
            get => (int)GetValue(SelectedTabIndexProperty);
            set => SetValue(SelectedTabIndexProperty, value);
        }

        #endregion

        #region Constructors

        public ServicesInformationDockPanel()
        {
            // Every panel instance registers, so a single ChangeSelectedTabItemDockPanelMessage
            // sets the tab index on all of them.
            Messenger.Default.Register<ChangeSelectedTabItemDockPanelMessage>(this, (ChangeSelectedTabItemDockPanelMessage m) =>
                SelectedTabIndex = m.NewTabIndex);
            InitializeComponent();
            _vm = new ServicesInformationDockPanelViewModel();
            // The callbacks below cast DataContext to this view model type, so replacing
            // DataContext with another type would make them throw.
            DataContext = _vm;
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// A null or non-item value reaches the view model as null, which clears the attachment
        /// list.
        /// </summary>
        private static void OnServiceSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (ServicesInformationDockPanel)d;
            var vm = (ServicesInformationDockPanelViewModel)control.DataContext;
            vm.Service = e.NewValue as PortalGeniusItem;
        }
        /// <summary>
        /// The view model resolves its project content id here. The Service callback depends on it,
        /// so the project should be set before the service.
        /// </summary>
        private static void OnProjectSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (ServicesInformationDockPanel)d;
            var vm = (ServicesInformationDockPanelViewModel)control.DataContext;
            vm.Project = e.NewValue as PortalGeniusProject;
        }

        #endregion
    }
}
