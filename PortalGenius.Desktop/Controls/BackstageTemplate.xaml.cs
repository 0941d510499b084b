/*
 * A user control template with a title and a beta flag, both dependency properties, defaulting to
 * null and false.
 */
using System.Windows;
using System.Windows.Controls;

namespace gardaNix.PortalGenius.Desktop.Controls
{
    /// <summary>
    /// Interaction logic for BackstageTemplate.xaml
    /// </summary>
    public partial class BackstageTemplate : UserControl
    {
        public BackstageTemplate()
        {
            InitializeComponent();
            // The control becomes its own binding source, so its XAML can bind to Title and
            // IsInBeta by path. Bindings written on this control from outside without an explicit
            // source also resolve against the control, not against the parent's DataContext.
            DataContext = this;
        }

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public bool IsInBeta
        {
            get => (bool)GetValue(IsInBetaProperty);
            set => SetValue(IsInBetaProperty, value);
        }

        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
            "Title", typeof(string), typeof(BackstageTemplate));
        public static readonly DependencyProperty IsInBetaProperty = DependencyProperty.Register(
            "IsInBeta", typeof(bool), typeof(BackstageTemplate),
            new PropertyMetadata(false));
    }
}
