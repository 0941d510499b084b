/*
 * Icon control for a data grid check-box cell. It is configured through two dependency properties
 * that have no change callbacks, and it sets no DataContext of its own, so their values take
 * effect only through bindings that read them.
 */
namespace gardaNix.PortalGenius.Desktop.Controls.Legend
{
    using Enumerations;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for DataGridCheckBoxIcon.xaml
    /// </summary>
    public partial class DataGridCheckBoxIcon : UserControl
    {
        public DataGridCheckBoxIcon()
        {
            this.InitializeComponent();
        }
        
        public DataGridIconType DataGridIconType
        {
            get { return (DataGridIconType)GetValue(DataGridIconTypeProperty); }
            set { SetValue(DataGridIconTypeProperty, value); }
        }
        public static readonly DependencyProperty DataGridIconTypeProperty = DependencyProperty.Register("DataGridIconType", typeof(DataGridIconType), typeof(DataGridCheckBoxIcon), new PropertyMetadata(DataGridIconType.Unknown));


        /// <summary>
        /// ShowIcon defaults to true, so the icon is shown unless a caller explicitly sets it to
        /// false.
        /// </summary>
        public bool ShowIcon
        {
            get { return (bool)GetValue(ShowIconProperty); }
            set { SetValue(ShowIconProperty, value); }
        }
        /// <summary>
        /// Mostrar Ícone
        /// </summary>
        public static readonly DependencyProperty ShowIconProperty = DependencyProperty.Register("ShowIcon", typeof(bool), typeof(DataGridCheckBoxIcon), new PropertyMetadata(true));
    }
}
