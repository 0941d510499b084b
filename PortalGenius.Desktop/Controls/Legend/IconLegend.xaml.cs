/*
 * Shows the icon legend for whichever grid is selected. The constructor gives it an
 * IconLegendViewModel and listens on the default MvvmLight messenger for
 * SelectedGridChangedMessage. It turns the message's grid type into a LegendIconSet by name and
 * assigns IconsSet. That assignment fires OnSelectedIconsSet, which passes the set to the view
 * model, shows the icon panels whose Tag matches and collapses the rest.
 */
namespace gardaNix.PortalGenius.Desktop.Controls.Legend
{
    using Desktop.Controls.Enumerations;
    using Desktop.Messages;
    using GalaSoft.MvvmLight.Messaging;
    using System.Windows;
    using System.Windows.Controls;

    using ViewModels;

    /// <summary>
    /// Interaction logic for IconLegend.xaml
    /// </summary>
    public partial class IconLegend : UserControl
    {
        public IconLegend()
        {
            this.InitializeComponent();
            this.DataContext = new IconLegendViewModel();
            // The legend follows the grid the main window reports as selected.
            Messenger.Default.Register<SelectedGridChangedMessage>(this, m => IconsSet = gardaNix.EnumHelper.ParseTextToEnumValue<LegendIconSet>(m.GridType.ToString()));
        }

        public LegendIconSet IconsSet
        {
            get { return (LegendIconSet)GetValue(IconsSetProperty); }
            set { SetValue(IconsSetProperty, value); }
        }
        public static readonly DependencyProperty IconsSetProperty = DependencyProperty.Register("IconsSet", typeof(LegendIconSet), typeof(IconLegend), new PropertyMetadata(default(LegendIconSet), new PropertyChangedCallback(OnSelectedIconsSet)));

        public string Header
        {
            get { return (string)GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(string), typeof(IconLegend), new PropertyMetadata(string.Empty, new PropertyChangedCallback(OnHeaderSet)));


        private static void OnHeaderSet(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            (((IconLegend)d).DataContext as IconLegendViewModel).Header = (string)e.NewValue;
        }

        private static void OnSelectedIconsSet(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var legend = (IconLegend)d;
            (legend.DataContext as IconLegendViewModel).SelectedIconsSet = (LegendIconSet)e.NewValue;
            foreach (var icons in new[] { legend.ItemsIcons, legend.UsersIcons, legend.GroupsIcons, legend.ServiceInformationIcons })
            {
                // Tag is compared as an object with the enum value's name. A panel shows only if
                // its Tag is a string equal, case-sensitively, to that name, and panels with any
                // other or non-string Tag are collapsed. If none match, all four panels are
                // hidden.
                icons.Visibility = e.NewValue.ToString().Equals(icons.Tag) ? Visibility.Visible : Visibility.Collapsed;
            }
        }
    }
}
