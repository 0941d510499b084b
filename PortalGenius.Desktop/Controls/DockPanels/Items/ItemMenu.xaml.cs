/*
 * Receives an item and its project as one combined value and checks that both are resolved. It
 * then hands them to ItemMenuViewModel and asks it to re-evaluate its commands.
 */
using MvvmCross.Commands;
using System.Windows;
using System.Windows.Controls;
using gardaNix.PortalGenius.Database;
using gardaNix.PortalGenius.Desktop.Controls.DockPanels.Items.ViewModels;
using gardaNix.PortalGenius.Domain;

namespace gardaNix.PortalGenius.Desktop.Controls.DockPanels.Items
{
    public partial class ItemMenu : UserControl
    {
        public static readonly DependencyProperty ItemInformationProperty =
            DependencyProperty.Register("ItemInformation", typeof(object), typeof(ItemMenu), new PropertyMetadata(OnItemInformationSet));

        private static void OnItemInformationSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ItemMenu userControl = (ItemMenu)d;
            ItemMenuViewModel viewModel = (ItemMenuViewModel)userControl.DataContext;
            // Expects an object array with the item at index 0 and the project at index 1. This is
            // the same value as e.NewValue, read back through the wrapper.
            object[] itemInformation = ((object[])userControl.ItemInformation);

            // An entry is UnsetValue while its source binding has no value yet. The view model is
            // left untouched until both entries are available.
            if (itemInformation[0] == DependencyProperty.UnsetValue || itemInformation[1] == DependencyProperty.UnsetValue)
            {
                return;
            }

            PortalGeniusProject project = (PortalGeniusProject)itemInformation[1];
            viewModel.Project = project;
            // With a null project, the flag keeps whatever value it had before.
            if (project != null)
            {
                viewModel.ShowIconRefreshTokenExpired = project.CanSyncDataManually && project.RefreshTokenIsExpired;
            }
            viewModel.Entity = (PortalGeniusItem)itemInformation[0];

            // Called only after both Project and Entity are assigned, so any re-evaluation sees
            // the new pair.
            viewModel.RaiseExecuteChangedForCommands();
        }

        public object ItemInformation
        {
            get => GetValue(ItemInformationProperty); set => SetValue(ItemInformationProperty, value);
        }

        public ItemMenu()
        {
            InitializeComponent();
            this.DataContext = new ItemMenuViewModel();
        }
    }
}
