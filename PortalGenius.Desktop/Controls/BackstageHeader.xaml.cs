/*
 * A header user control with four dependency properties: header text, a tooltip text, a Material
 * icon kind and a flag for showing the icon. Markup can set or bind each one, and the CLR
 * properties only forward to GetValue and SetValue.
 */
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.IconPacks;

namespace gardaNix.PortalGenius.Desktop.Controls
{
    /// <summary>
    ///     Interaction logic for BackstageHeader.xaml
    /// </summary>
    public partial class BackstageHeader : UserControl
    {
        public BackstageHeader()
        {
            InitializeComponent();
        }

        /// <summary>
        /// WPF bindings and XAML attributes set the dependency property directly and skip these
        /// wrappers, so logic added to a setter would not run for them.
        /// </summary>
        public string HeaderText
        {
            get => (string)GetValue(HeaderTextProperty);
            set => SetValue(HeaderTextProperty, value);
        }

        public bool ShowIcon
        {
            get => (bool)GetValue(ShowIconProperty);
            set => SetValue(ShowIconProperty, value);
        }

        public string ToolTipText
        {
            get => (string)GetValue(ToolTipTextProperty);
            set => SetValue(ToolTipTextProperty, value);
        }

        public PackIconMaterialKind Icon
        {
            get => (PackIconMaterialKind)GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }

        /// <summary>
        /// HeaderText, ToolTipText and Icon are registered without metadata, so the two strings
        /// default to null and Icon defaults to the default value of its enum type.
        /// </summary>
        public static readonly DependencyProperty HeaderTextProperty = DependencyProperty.Register(
            "HeaderText", typeof(string), typeof(BackstageHeader));

        public static readonly DependencyProperty ShowIconProperty = DependencyProperty.Register(
            "ShowIcon", typeof(bool), typeof(BackstageHeader), new PropertyMetadata(false));

        public static readonly DependencyProperty ToolTipTextProperty = DependencyProperty.Register(
            "ToolTipText", typeof(string), typeof(BackstageHeader));

        public static readonly DependencyProperty IconProperty = DependencyProperty.Register(
            "Icon", typeof(PackIconMaterialKind), typeof(BackstageHeader));
    }
}
