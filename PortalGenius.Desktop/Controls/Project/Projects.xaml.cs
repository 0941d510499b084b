/*
 * User control that builds its own ProjectsViewModel from the local database resolved through the
 * MvvmCross IoC container. It forwards the CanCreateDummyProjects dependency property into that
 * view model, which relies on DataContext still being the instance set in the constructor.
 */
using System.Windows;
using System.Windows.Controls;
using gardaNix.PortalGenius.Database;
using MvvmCross;
using gardaNix.PortalGenius.Desktop.Controls.Project.ViewModels;

namespace gardaNix.PortalGenius.Desktop.Controls.Project
{
    public partial class Projects : UserControl
    {
        /// <summary>
        /// Defaults to false, and the callback runs only when the value changes, so the view model
        /// keeps its own default until true is set.
        /// </summary>
        public static readonly DependencyProperty CanCreateDummyProjectsProperty = DependencyProperty.Register("CanCreateDummyProjects", typeof(bool), typeof(Projects), new PropertyMetadata(false, OnCanCreateDummyProjectsSet));

        public Projects()
        {
            InitializeComponent();
            var db = Mvx.IoCProvider.Resolve<IPortalGeniusLocalDatabase>();
            DataContext = new ProjectsViewModel(db)
            {
                OpenProjectAgainText = (string)FindResource("Project_OpenProjectText")
            };
        }

        public bool CanCreateDummyProjects
        {
            get => (bool)GetValue(CanCreateDummyProjectsProperty);
            set => SetValue(CanCreateDummyProjectsProperty, value);
        }

        /// <summary>
        /// Both casts throw InvalidCastException if DataContext has been replaced by anything other
        /// than a ProjectsViewModel.
        /// </summary>
        private static void OnCanCreateDummyProjectsSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ProjectsViewModel)((Projects)d).DataContext).CanCreateDummyProjects = (bool)e.NewValue;
        }
    }
}
