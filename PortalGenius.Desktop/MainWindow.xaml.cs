/*
 * Ties the ribbon and docked panes of the main window to the license state and the selected grid.
 * The project and portal tabs are shown or hidden according to the sign-in state. That state is
 * read from the local license when the backstage loads, and later from
 * PortalGeniusLicenseLoginStatusChanged messages. Activating a docked grid pane sets a GridType on
 * the view model and broadcasts it as SelectedGridChangedMessage, but only after the first few
 * activations. Closing the backstage while no project is open reopens it.
 */
using System;
using GalaSoft.MvvmLight.Messaging;
using Syncfusion.Windows.Tools;
using Syncfusion.Windows.Tools.Controls;
using System.Windows;
using System.Windows.Controls;
using gardaNix.PortalGenius.Desktop.Controls.Licensing.Messages;
using gardaNix.PortalGenius.Desktop.Controls.ServiceInformation;
using gardaNix.PortalGenius.Desktop.Controls.Grids;
using gardaNix.PortalGenius.Desktop.Domain;
using gardaNix.PortalGenius.Desktop.ViewModels;
using gardaNix.PortalGenius.Desktop.Messages;
using gardaNix.PortalGenius.Licensing;
using gardaNix.PortalGenius.Desktop.Controls.Settings;
using Syncfusion.Windows.Shared;

namespace gardaNix.PortalGenius.Desktop
{
    public partial class MainWindow
    {
        /// <summary>
        /// Counts activations of the four grid pane types since the window was created; it only
        /// ever grows.
        /// </summary>
        private int _activeWindowChangedCount;
        /// <summary>
        /// Number of grid activations to ignore: with 3, the fourth activation is the first to
        /// change SelectedGrid.
        /// </summary>
        private readonly int _gridWindows = 3;

        public MainWindow()
        {
            // The view model registers for PortalGeniusUpdateAvailable before the hosted AppInformation checks for an update.
            DataContext = new MainWindowViewModel();
            InitializeComponent();
            // Sign-in changes after startup arrive through this message; the initial state comes
            // from BackStageLoaded.
            Messenger.Default.Register<PortalGeniusLicenseLoginStatusChanged>(this, LicenseLoginStatusChanged);
            Messenger.Default.Register<NewProjectCreatedMessage>(this, NewProjectCreated);
            mainmenu.BackStage.Loaded += BackStageLoaded;
        }

        /// <summary>
        /// After a project is created, the ribbon moves from the licensing tab to the open-project
        /// tab.
        /// </summary>
        private void NewProjectCreated(NewProjectCreatedMessage obj)
        {
            LicensingTabItem.IsSelected = false;
            OpenProjectTabItem.IsSelected = true;
        }

        private void BackStageLoaded(object sender, RoutedEventArgs e)
        {
            var license = new LocalLicenseService().GetLicense();
            // No license counts as signed out, and so does an expired one. An expired license
            // still sets LicenseIsExpiring below, while the tabs stay hidden.
            var isSignedIn = license != null && license.IsNotExpired;
            var vm = ((MainWindowViewModel)DataContext); 
            #pragma warning disable 8602

            // With no license, LicenseIsExpiring keeps its previous value.
            if (license != null)
            {
                vm.LicenseIsExpiring = license.IsExpiring;
            }
            #pragma warning restore 8602

            SetVisibilityOfRibbonTabItems(isSignedIn);
        }

        /// <summary>
        /// Hidden, rather than Collapsed, keeps the space of the tabs in the ribbon. When signed
        /// out, the licensing tab is selected; when signed in, it is deselected.
        /// </summary>
        private void SetVisibilityOfRibbonTabItems(bool isSignedIn)
        {
            var visibility = isSignedIn ? Visibility.Visible : Visibility.Hidden;
            OpenProjectTabItem.Visibility = visibility;
            PortalsTabItem.Visibility = visibility;
            VisibilityBackStageButton(visibility);

            LicensingTabItem.IsSelected = !isSignedIn;
        }

        private void LicenseLoginStatusChanged(PortalGeniusLicenseLoginStatusChanged obj)
        {
            SetVisibilityOfRibbonTabItems(obj.IsSignedIn);
            ((MainWindowViewModel)DataContext).LicenseIsExpiring = obj.LicenseIsExpiring;
        }

        
        private void VisibilityBackStageButton(Visibility visibility)
        {
            // The back button exists only inside the backstage template, so it is looked up by
            // name there. This is why the first call comes from BackStage.Loaded. If the lookup
            // finds no RibbonButton, nothing changes.
            if (mainmenu.BackStage.Template.FindName("BackstageBackButton", mainmenu.BackStage) is RibbonButton backstageBackButton)
            {
                backstageBackButton.Visibility = visibility;
            }
        }

        /// <summary>
        /// Items becomes the selected grid after each close. Without a project, the backstage is
        /// reopened and the selection is reset to None, so the backstage stays in front until a
        /// project exists.
        /// </summary>
        private void mainmenu_BackStageClosed(object sender, EventArgs e)
        {
            var vm = (MainWindowViewModel) DataContext;
            vm.SelectedGrid = GridType.Items;
            if (vm.Project == null)
            {
                mainmenu.ShowBackStage();
                vm.SelectedGrid = GridType.None;
            }
        }

        private void DockingManager_IsActiveWindowChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only activation (NewValue true) is handled; deactivation is ignored.
            if ((bool)e.NewValue)
            {
                var gridItems = d as GridItems;
                var gridGroups = d as GridGroups;
                var gridUsers = d as GridUsers;
                var gridServices = d as ServicesInformation;
                // Panes of any other type neither count nor change the selection.
                if (gridItems != null || gridGroups != null || gridUsers != null || gridServices != null)
                {
                    _activeWindowChangedCount++;
                    if (_activeWindowChangedCount > _gridWindows)
                    {
                        var vm = DataContext as MainWindowViewModel;
                        #pragma warning disable 8602
                        var gridType = GridType.None;
                        if (gridItems != null)
                        {
                            gridType = GridType.Items;
                        }
                        else if (gridUsers != null)
                        {
                            gridType = GridType.Users;
                        }
                        else if (gridGroups != null)
                        {
                            gridType = GridType.Groups;
                        } else if (gridServices != null)
                        {
                            gridType = GridType.ServiceInformation;
                        }

                        vm.SelectedGrid = gridType;
#pragma warning restore 8602
                        // Other listeners learn of the new grid through this message; only the
                        // view model property is set directly.
                        Messenger.Default.Send(new SelectedGridChangedMessage() { GridType = gridType});
                    }
                }
            }
        }

        /// <summary>
        /// Any change of RibbonState is reset to Normal, so the ribbon stays in its normal state
        /// whatever caused the change.
        /// </summary>
        private void mainmenu_RibbonStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            mainmenu.RibbonState = RibbonState.Normal;
        }
    }
}
