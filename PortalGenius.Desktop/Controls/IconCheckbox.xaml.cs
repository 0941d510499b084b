/*
 * A checkbox-like user control whose only state is a bool IsChecked dependency property, default
 * false.
 */
using System.Windows;
using System.Windows.Controls;

namespace gardaNix.PortalGenius.Desktop.Controls
{
    /// <summary>
    /// Interaction logic for IconCheckbox.xaml
    /// </summary>
    public partial class IconCheckbox : UserControl
    {
        public IconCheckbox()
        {
            InitializeComponent();
        }

        public bool IsChecked
        {
            get => (bool)GetValue(IsCheckedProperty);
            set => SetValue(IsCheckedProperty, value);
        }


        /// <summary>
        /// The type is a plain bool, so unlike a CheckBox there is no indeterminate null state.
        /// </summary>
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register(
            "IsChecked", typeof(bool), typeof(IconCheckbox),
            new PropertyMetadata(false));
    }
}
