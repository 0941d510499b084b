/*
 * Shows a project's notifications through a view model that the constructor sets as DataContext.
 * Each time Project changes, the property callback copies the new project's notifications into a
 * fresh observable collection on that view model.
 */
using System.Windows;
using System.Windows.Controls;
using gardaNix.PortalGenius.Desktop.Controls.Notifications.ViewModels;
using gardaNix.PortalGenius.Domain;

namespace gardaNix.PortalGenius.Desktop.Controls.Notifications
{
    /// <summary>
    /// Interaction logic for NotificationBar.xaml
    /// </summary>
    public partial class NotificationBar : UserControl
    {
        public PortalGeniusProject Project
        {
            get { return (PortalGeniusProject)GetValue(PortalGeniusProjectProperty); }
            set { SetValue(PortalGeniusProjectProperty, value); }
        }

        public static readonly DependencyProperty PortalGeniusProjectProperty =
            DependencyProperty.Register("Project", typeof(PortalGeniusProject), typeof(NotificationBar), 
            new PropertyMetadata(null, OnProjectSet));

        /// <summary>
        /// Casts DataContext directly, so it relies on the constructor's view model staying in
        /// place; any other DataContext makes the cast throw.
        /// </summary>
        private static void OnProjectSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var viewModel = (NotificationBarViewModel)((NotificationBar)d).DataContext;

            var project = (PortalGeniusProject)e.NewValue;

            // A null project leaves the previous notifications shown.
            if (project != null)
            {
                viewModel.Notifications = new System.Collections.ObjectModel.ObservableCollection<Notification>(project.Notifications);
            }
        }

        public NotificationBar()
        {
            InitializeComponent();

            DataContext = new NotificationBarViewModel();
        }
    }
}
