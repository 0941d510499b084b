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
        
        /// <summary>
        /// The property is registered as "Item" even though its field is named ShowIconProperty, so
        /// bindings and styles must use "Item".
        /// </summary>
        public PortalGeniusItemSimplified Item
        {
            get { return (PortalGeniusItemSimplified)GetValue(ShowIconProperty); }
            set { SetValue(ShowIconProperty, value); }
        }
        public static readonly DependencyProperty ShowIconProperty = DependencyProperty.Register("Item", typeof(PortalGeniusItemSimplified), typeof(ItemStateIcon), new PropertyMetadata(null));
    }
}
