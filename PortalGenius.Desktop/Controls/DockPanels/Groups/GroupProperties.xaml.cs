/*
 * Shows the properties of one group. The control is its own DataContext, so its XAML binds to the
 * Group dependency property, which has no change callback and only stores the value.
 */
using System.Windows;
using System.Windows.Controls;
using gardaNix.PortalGenius.Domain;

namespace gardaNix.PortalGenius.Desktop.Controls.DockPanels.Groups
{
    /// <summary>
    /// Interaction logic for GroupProperties.xaml
    /// </summary>
    public partial class GroupProperties : UserControl
    {
        /// <summary>
        /// Registered as "Group" so that bindings by that name reach the value behind the Group
        /// wrapper.
        /// </summary>
        public static readonly DependencyProperty SelectedGroupProperty = DependencyProperty.Register("Group", typeof(PortalGeniusGroup), typeof(GroupProperties),
            new PropertyMetadata());

        public PortalGeniusGroup Group
        {
            get
            {
                return (PortalGeniusGroup)GetValue(SelectedGroupProperty);
            }
            set
            {
                SetValue(SelectedGroupProperty, value);
            }
        }

        public GroupProperties()
        {
            InitializeComponent();
            DataContext = this;
        }
    }
}
