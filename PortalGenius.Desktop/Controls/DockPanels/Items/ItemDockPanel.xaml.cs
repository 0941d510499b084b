/*
 * Shows the details panel for one item. Each dependency property callback forwards its new value
 * into the ItemDockPanelViewModel held in DataContext, and that view model queries the local
 * database for the item's tags, tables, layers, groups and relationships. The view model reads its
 * project content id and the AllGroups and AllItems lists only when Item is assigned, so Project,
 * Groups and Items should be in place before Item for the loaded data to match. The selected tab
 * is set both by binding and by ChangeSelectedTabItemDockPanelMessage broadcasts.
 */
using GalaSoft.MvvmLight.Messaging;
using MvvmCross.Commands;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using gardaNix.PortalGenius.Desktop.Controls.DockPanels.Items.ViewModels;
using gardaNix.PortalGenius.Desktop.Messages;
using gardaNix.PortalGenius.Domain;

namespace gardaNix.PortalGenius.Desktop.Controls.DockPanels.Items
{
    public partial class ItemDockPanel : UserControl
    {
        /// <summary>
        /// Registered under the name Item to match the CLR wrapper below, so bindings to Item reach
        /// this field despite its different name.
        /// </summary>
        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register("Item", typeof(PortalGeniusItem), typeof(ItemDockPanel), new PropertyMetadata(OnSelectedItemSet));
        public static readonly DependencyProperty ProjectProperty = DependencyProperty.Register("Project", typeof(PortalGeniusProject), typeof(ItemDockPanel), new PropertyMetadata(OnProjectSet));

        /// <summary>
        /// Has no change callback. It defaults to 0 and changes either through a binding or through
        /// the messenger handler in the constructor.
        /// </summary>
        public static readonly DependencyProperty SelectedTabIndexProperty = DependencyProperty.Register("SelectedTabIndex", typeof(int), typeof(ItemDockPanel), new PropertyMetadata(0));
        public static readonly DependencyProperty GroupsProperty = DependencyProperty.Register("Groups", typeof(List<PortalGeniusGroup>), typeof(ItemDockPanel), new PropertyMetadata(OnGroupsSet));
        public static readonly DependencyProperty ItemsProperty = DependencyProperty.Register("Items", typeof(List<PortalGeniusItemSimplified>), typeof(ItemDockPanel), new PropertyMetadata(OnItemsSet));

        public PortalGeniusItem Item
        {
            get => (PortalGeniusItem)GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value);
        }

        public PortalGeniusProject Project
        {
            get => (PortalGeniusProject)GetValue(ProjectProperty); set => SetValue(ProjectProperty, value);
        }

        public int SelectedTabIndex
        {
            get => (int)GetValue(SelectedTabIndexProperty); set => SetValue(SelectedTabIndexProperty, value);
        }

        public List<PortalGeniusGroup> Groups
        { get => (List<PortalGeniusGroup>)GetValue(GroupsProperty); set => SetValue(GroupsProperty, value); }

        public List<PortalGeniusItemSimplified> Items
        { get => (List<PortalGeniusItemSimplified>)GetValue(ItemsProperty); set => SetValue(ItemsProperty, value); }

        /// <summary>
        /// Each callback below casts DataContext to ItemDockPanelViewModel, so the constructor must
        /// have replaced DataContext before any of these properties change. A null e.NewValue is
        /// passed through as is.
        /// </summary>
        private static void OnSelectedItemSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ItemDockPanelViewModel)((ItemDockPanel)d).DataContext).Item = (PortalGeniusItem)e.NewValue;
        }
        private static void OnProjectSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ItemDockPanelViewModel)((ItemDockPanel)d).DataContext).Project = (PortalGeniusProject)e.NewValue;
        }

        private static void OnGroupsSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ItemDockPanelViewModel)((ItemDockPanel)d).DataContext).AllGroups = (List<PortalGeniusGroup>)e.NewValue;
        }
        private static void OnItemsSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ItemDockPanelViewModel)((ItemDockPanel)d).DataContext).AllItems = (List<PortalGeniusItemSimplified>)e.NewValue;
        }

        public ItemDockPanel()
        {
            // Every panel instance registered here switches to the tab index carried by the
            // message.
            Messenger.Default.Register<ChangeSelectedTabItemDockPanelMessage>(this, m =>
            {
                this.SelectedTabIndex = m.NewTabIndex;
            });
            // Created before InitializeComponent so the command already exists when the XAML
            // loads, because this get-only property raises no change notification.
            CopyUrlToClipboardCommand = new MvxCommand<string>(CopyUrlToClipboard);

            InitializeComponent();
            this.DataContext = new ItemDockPanelViewModel();
        }
        private void CopyUrlToClipboard(string url)
        {
            Clipboard.SetText(url);
        }
        public MvxCommand<string> CopyUrlToClipboardCommand { get; }
    }
}
