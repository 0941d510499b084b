/*
 * Icon control that holds one PortalGeniusItemSimplified in a bindable Item dependency property.
 * Item defaults to null, has no change callback, and the control sets no DataContext, so the
 * control does nothing itself when Item changes and leaves any display to bindings on Item.
 */
namespace gardaNix.PortalGenius.Desktop.Controls.Legend
{
    using System.Windows;
    using System.Windows.Controls;

    using gardaNix.PortalGenius.Domain;

    /// <summary>
    /// Interaction logic for ItemStateIcon.xaml
    /// </summary>
    public partial class ItemStateIcon : UserControl
    {
        public ItemStateIcon()
        {
            this.InitializeComponent();
        }   
        
        public PortalGeniusItemSimplified Item
        {
            get { return (PortalGeniusItemSimplified)GetValue(ItemProperty); }
            set { SetValue(ItemProperty, value); }
        }
        public static readonly DependencyProperty ItemProperty = DependencyProperty.Register("Item", typeof(PortalGeniusItemSimplified), typeof(ItemStateIcon), new PropertyMetadata(null));
    }
}
