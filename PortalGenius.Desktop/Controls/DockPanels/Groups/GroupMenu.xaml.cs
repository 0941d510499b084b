/*
 * Context menu for a group that forwards its bound information into a GroupMenuViewModel created
 * in the constructor. GroupInformation must hold an object array with the group at index 0 and the
 * project at index 1. Each change copies them into the view model and asks it to refresh its
 * command states.
 */
using System.Windows;
using System.Windows.Controls;
using gardaNix.PortalGenius.Domain;
using gardaNix.PortalGenius.Desktop.Controls.DockPanels.Groups.ViewModels;

namespace gardaNix.PortalGenius.Desktop.Controls.DockPanels.Groups
{
    /// <summary>
    /// Interaction logic for GroupMenu.xaml
    /// </summary>
    public partial class GroupMenu : UserControl
    {
        public static readonly DependencyProperty GroupInformationProperty = DependencyProperty.Register("GroupInformation", typeof(object), typeof(GroupMenu),
            new PropertyMetadata(null, new PropertyChangedCallback(OnGroupInformationSet)));

        private static void OnGroupInformationSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            GroupMenu gm = (GroupMenu)d;
            GroupMenuViewModel vm = (GroupMenuViewModel)gm.DataContext;
            object[] info = (object[])gm.GroupInformation;

            // when opening multiselect contextmenu, information is UnsetValue
            if (info[0] == DependencyProperty.UnsetValue || info[1] == DependencyProperty.UnsetValue)
            {
                return;
            }

            // Project is assigned before Entity, and the command states are re-evaluated only once
            // both are in place.
            vm.Project = (PortalGeniusProject)info[1];
            vm.Entity = (PortalGeniusGroup)info[0];
            vm.RaiseExecuteChangedForCommands();
        }

        public object GroupInformation
        {
            get
            {
                return GetValue(GroupInformationProperty);
            }
            set
            {
                SetValue(GroupInformationProperty, value);
            }
        }

        public GroupMenu()
        {
            InitializeComponent();
            // OnGroupInformationSet casts DataContext back to this type, so replacing it with
            // another object would break that callback.
            DataContext = new GroupMenuViewModel();
        }
    }
}
