/*
 * A user control with three dependency properties that markup can bind: the user name, the portal
 * type and an anonymous login flag. Unlike BackstageTemplate, it keeps the DataContext inherited
 * from its parent.
 */
using System.Windows;
using System.Windows.Controls;
using gardaNix.PortalGenius.Domain.ArcGIS;

namespace gardaNix.PortalGenius.Desktop.Controls
{
    /// <summary>
    /// Interaction logic for UserInformation.xaml
    /// </summary>
    public partial class UserInformation : UserControl
    {
        public UserInformation()
        {
            InitializeComponent();
        }

        public string Username
        {
            get => (string)GetValue(UsernameProperty);
            set => SetValue(UsernameProperty, value);
        }

        public ArcGISPortalType PortalType
        {
            get => (ArcGISPortalType)GetValue(PortalTypeProperty);
            set => SetValue(PortalTypeProperty, value);
        }

        public bool AnonymousLogin
        {
            get => (bool)GetValue(AnonymousLoginProperty);
            set => SetValue(AnonymousLoginProperty, value);
        }

        /// <summary>
        /// With no metadata, Username defaults to null until set or bound.
        /// </summary>
        public static readonly DependencyProperty UsernameProperty = DependencyProperty.Register(
            "Username", typeof(string), typeof(UserInformation));

        /// <summary>
        /// No metadata is given, so PortalType starts at the default value of its enum type until
        /// set.
        /// </summary>
        public static readonly DependencyProperty PortalTypeProperty = DependencyProperty.Register(
            "PortalType", typeof(ArcGISPortalType), typeof(UserInformation));
        /// <summary>
        /// AnonymousLogin defaults to false, the same value a bool would get without metadata.
        /// </summary>
        public static readonly DependencyProperty AnonymousLoginProperty = DependencyProperty.Register(
            "AnonymousLogin", typeof(bool), typeof(UserInformation),
            new PropertyMetadata(false));
    }
}
