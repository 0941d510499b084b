/*
 * Connects a user menu to UserMenuViewModel. The menu receives a two-element object array holding
 * the user at index 0 and the project at index 1. Once both are available it passes them to the
 * view model and refreshes the command states.
 */
using System.Windows;
using System.Windows.Controls;
using gardaNix.PortalGenius.Desktop.Controls.DockPanels.Users.ViewModels;
using gardaNix.PortalGenius.Domain;

namespace gardaNix.PortalGenius.Desktop.Controls.DockPanels.Users
{
    public partial class UserMenu : UserControl
    {
        #region Dependency properties

        public static readonly DependencyProperty UserInformationProperty =
            DependencyProperty.Register("UserInformation", typeof(object), typeof(UserMenu), new PropertyMetadata(null, OnUserInformationSet));

        #endregion
        #region Event handlers

        private static void OnUserInformationSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var userMenu = (UserMenu)d;
            var vm = (UserMenuViewModel)userMenu.DataContext;
            // Casts without a check, so the bound value must be an object array with at least two
            // elements.
            var information = (object[])userMenu.UserInformation;

            // WPF supplies UnsetValue while a source is not yet resolved; in that case the view
            // model keeps its previous user and project.
            if (information[0] == DependencyProperty.UnsetValue || information[1] == DependencyProperty.UnsetValue)
                return;

            // The Project setter refreshes commands before Entity changes. The explicit call
            // afterwards re-evaluates them against the new user.
            vm.Project = (PortalGeniusProject)information[1];
            vm.Entity = (PortalGeniusUser)information[0];
            vm.RaiseExecuteChangedForCommands();
        }

        #endregion

        #region Properties

        public object UserInformation
        {
            get => GetValue(UserInformationProperty);
            set => SetValue(UserInformationProperty, value);
        }

        #endregion

        #region Constructors

        public UserMenu()
        {
            InitializeComponent();
            DataContext = new UserMenuViewModel();
        }

        #endregion
    }
}
