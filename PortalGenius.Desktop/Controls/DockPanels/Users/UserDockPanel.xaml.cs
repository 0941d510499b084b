/*
 * Shows the selected user and that user's items, using the control itself as its DataContext.
 * Setting User copies the user's item list into Items, capped at ItemsLimitInUser, and sets
 * MoreThan500Items when the list had to be cut. Project is only held for the XAML bindings.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using gardaNix.PortalGenius.Domain;
using gardaNix.PortalGenius.Domain.ArcGIS;

namespace gardaNix.PortalGenius.Desktop.Controls.DockPanels.Users
{
    /// <summary>
    /// Interaction logic for UserDockPanel.xaml
    /// </summary>
    public partial class UserDockPanel : UserControl
    {
        #region Constants

        /// <summary>
        /// Example: 750 items sets MoreThan500Items to true and puts a new list of the first 500
        /// into Items. Exactly 500 sets it to false and passes the user's own list through
        /// unchanged.
        /// </summary>
        private const int ItemsLimitInUser = 500;

        #endregion

        #region Dependency properties

        public static readonly DependencyProperty SelectedUserProperty =
            DependencyProperty.Register("User", typeof(PortalGeniusUser), typeof(UserDockPanel),
                new PropertyMetadata(null, OnUserSet));
        /// <summary>
        /// There is no change callback; OnUserSet writes this property on each user change.
        /// </summary>
        public static readonly DependencyProperty ItemsProperty =
            DependencyProperty.Register("Items", typeof(List<PortalGeniusItem>), typeof(UserDockPanel),
                new PropertyMetadata(null));
        public static readonly DependencyProperty MoreThan500ItemsProperty =
            DependencyProperty.Register("MoreThan500Items", typeof(bool), typeof(UserDockPanel),
                new PropertyMetadata(false));
        public static readonly DependencyProperty ProjectProperty =
            DependencyProperty.Register("Project", typeof(PortalGeniusProject), typeof(UserDockPanel),
                new PropertyMetadata(null));

        #endregion
        #region Event handlers

        private static void OnUserSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (UserDockPanel)d;
            // A null or non-user value leaves the previous Items and flag in place.
            if (e.NewValue is PortalGeniusUser portalGeniusUser)
            {
                control.MoreThan500Items = portalGeniusUser.Items.Count > ItemsLimitInUser;
                control.Items = control.MoreThan500Items
                    ? portalGeniusUser.Items.Take(ItemsLimitInUser).ToList()
                    : portalGeniusUser.Items;
            }
        }

        #endregion

        #region Properties

        public List<PortalGeniusItem> Items
        {
            get => (List<PortalGeniusItem>)GetValue(ItemsProperty);
            set => SetValue(ItemsProperty, value);
        }
        public PortalGeniusUser User
        {
            get => (PortalGeniusUser)GetValue(SelectedUserProperty);
            set => SetValue(SelectedUserProperty, value);
        }
        public bool MoreThan500Items
        {
            get => (bool)GetValue(MoreThan500ItemsProperty);
            set => SetValue(MoreThan500ItemsProperty, value);
        }
        public PortalGeniusProject Project
        {
            get => (PortalGeniusProject)GetValue(ProjectProperty);
            set => SetValue(ProjectProperty, value);
        }

        #endregion

        #region Constructors

        public UserDockPanel()
        {
            InitializeComponent();
            // Binding to itself lets the XAML read User, Items, MoreThan500Items and Project
            // directly.
            DataContext = this;
        }

        #endregion
    }
}
