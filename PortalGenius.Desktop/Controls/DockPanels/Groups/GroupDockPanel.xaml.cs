/*
 * Shows a group's items in a dock panel and caps the list at 500 entries. Setting Group fires
 * OnGroupSet, which derives MoreThan500Items and Items from the new group; Project is stored and
 * passed through unchanged. The control is its own DataContext, so the XAML binds straight to
 * these dependency properties.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using gardaNix.PortalGenius.Domain;

namespace gardaNix.PortalGenius.Desktop.Controls.DockPanels.Groups
{
    /// <summary>
    /// Interaction logic for GroupDockPanel.xaml
    /// </summary>
    public partial class GroupDockPanel : UserControl
    {
        /// <summary>
        /// The cap that OnGroupSet compares the group's item count against and truncates the list
        /// to.
        /// </summary>
        const int ItemsLimitInGroup = 500;

        /// <summary>
        /// Registered under the name "Group" to match the Group wrapper property; its callback
        /// keeps Items and MoreThan500Items in step with the selected group.
        /// </summary>
        public static readonly DependencyProperty SelectedGroupProperty = DependencyProperty.Register("Group", typeof(PortalGeniusGroup), typeof(GroupDockPanel),
            new PropertyMetadata(null, new PropertyChangedCallback(OnGroupSet)));

        public static readonly DependencyProperty ProjectProperty = DependencyProperty.Register("Project", typeof(PortalGeniusProject), typeof(GroupDockPanel),
            new PropertyMetadata());

        public static readonly DependencyProperty ItemsProperty = DependencyProperty.Register("Items", typeof(List<PortalGeniusItem>), typeof(GroupDockPanel),
            new PropertyMetadata());

        public static readonly DependencyProperty MoreThan500ItemsProperty = DependencyProperty.Register("MoreThan500Items", typeof(bool), typeof(GroupDockPanel),
            new PropertyMetadata(false));

        private static void OnGroupSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            GroupDockPanel dp = (GroupDockPanel)d;

            // only display 500 items in group
            if (e.NewValue is PortalGeniusGroup group)
            {
                // Example: a group of 750 items sets the flag and makes Items a new list of the
                // first 500. A group of 300 clears the flag, and Items is then the group's own
                // list. A null new value leaves both properties as they were.
                dp.MoreThan500Items = group.Items.Count > ItemsLimitInGroup;
                dp.Items = dp.MoreThan500Items ? group.Items.Take(ItemsLimitInGroup).ToList() : group.Items;
            }
        }

        public bool MoreThan500Items
        {
            get { return (bool)GetValue(MoreThan500ItemsProperty); }
            set { SetValue(MoreThan500ItemsProperty, value); }
        }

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

        public List<PortalGeniusItem> Items
        {
            get
            {
                return (List<PortalGeniusItem>)GetValue(ItemsProperty);
            }
            set
            {
                SetValue(ItemsProperty, value);
            }
        }

        public PortalGeniusProject Project
        {
            get
            {
                return (PortalGeniusProject)GetValue(ProjectProperty);
            }
            set
            {
                SetValue(ProjectProperty, value);
            }
        }

        public GroupDockPanel()
        {
            InitializeComponent();
            DataContext = this;
        }
    }
}
