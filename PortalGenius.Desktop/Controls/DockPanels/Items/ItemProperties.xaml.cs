/*
 * Shows the properties of one item. It uses itself as DataContext, so its XAML binds directly to
 * Item and to the clipboard command.
 */
using MvvmCross.Commands;
using System.Windows;
using System.Windows.Controls;
using gardaNix.PortalGenius.Domain;

namespace gardaNix.PortalGenius.Desktop.Controls.DockPanels.Items
{
    public partial class ItemProperties : UserControl
    {
        public static readonly DependencyProperty SelectedRecordProperty =
            DependencyProperty.Register("Item", typeof(PortalGeniusItem), typeof(ItemProperties), new PropertyMetadata(null));

        public PortalGeniusItem Item
        {
            get => (PortalGeniusItem)GetValue(SelectedRecordProperty); set => SetValue(SelectedRecordProperty, value);
        }

        public ItemProperties()
        {
            InitializeComponent();
            // Assigned before DataContext is set, so bindings resolved against this control find
            // the command even though the property raises no change notification.
            this.CopyUrlToClipboardCommand = new MvxCommand<string>(CopyUrlToClipboard);
            this.DataContext = this;
        }

        private void CopyUrlToClipboard(string url)
        {
            Clipboard.SetText(url);
        }

        public MvxCommand<string> CopyUrlToClipboardCommand { get; }
    }
}
