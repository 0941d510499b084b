/*
 * Displays a user's properties, taking the user from its User dependency property and using itself
 * as DataContext so the XAML can bind to User directly.
 */
using System.Windows;
using System.Windows.Controls;
using gardaNix.PortalGenius.Domain;

namespace gardaNix.PortalGenius.Desktop.Controls.DockPanels.Users
{
    /// <summary>
    /// Interaction logic for UserProperties.xaml
    /// </summary>
    public partial class UserProperties : UserControl
    {
        #region Dependency properties

        /// <summary>
        /// No change callback; only the XAML bindings read this value.
        /// </summary>
        public static readonly DependencyProperty SelectedUserProperty =
           DependencyProperty.Register("User", typeof(PortalGeniusUser), typeof(UserProperties),
               new PropertyMetadata(null));

        #endregion
        #region Properties

        public PortalGeniusUser User
        {
            get => (PortalGeniusUser)GetValue(SelectedUserProperty);
            set => SetValue(SelectedUserProperty, value);
        }

        #endregion

        #region Constructors

        public UserProperties()
        {
            InitializeComponent();
            // Lets the XAML bind to User without naming a source.
            DataContext = this;
        }

        #endregion
    }
}
