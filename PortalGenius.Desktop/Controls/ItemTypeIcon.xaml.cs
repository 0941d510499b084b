using System.Windows.Controls;

namespace gardaNix.PortalGenius.Desktop.Controls
{
    /// <summary>
    /// Interaction logic for ItemTypeIcon.xaml
    /// </summary>
    public partial class ItemTypeIcon : UserControl
    {
        /// <summary>
        /// Has no code-behind state; everything it shows comes from its XAML and the inherited
        /// DataContext.
        /// </summary>
        public ItemTypeIcon()
        {
            InitializeComponent();
        }
    }
}
