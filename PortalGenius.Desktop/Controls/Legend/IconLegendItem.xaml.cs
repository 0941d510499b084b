/*
 * Draws one legend entry, an icon with text and an optional border, by pushing each of its twelve
 * dependency properties into an IconLegendItemViewModel created as DataContext in the constructor.
 * Each change callback casts DataContext back to that view model, so the DataContext must not be
 * replaced. Most callbacks copy the value across unchanged, while the border, margin and size
 * callbacks turn a flag or enum into thicknesses and dimensions. Callbacks run only when a value
 * changes, so a property left at its registered default never writes to the view model.
 */
namespace gardaNix.PortalGenius.Desktop.Controls.Legend
{
    using Enumerations;

    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using ViewModels;

    /// <summary>
    /// Interaction logic for IconLegendItem.xaml
    /// </summary>
    public partial class IconLegendItem : UserControl
    {
        public IconLegendItem()
        {
            this.InitializeComponent();
            // This is created before any property can be set from outside, which the callbacks
            // rely on. Replacing DataContext later makes the as-cast null, and the next callback
            // throws.
            this.DataContext = new IconLegendItemViewModel();
        }


        #region Dependency Properties

        public IconFamily IconFamily
        {
            get { return (IconFamily)GetValue(IconFamilyProperty); }
            set { SetValue(IconFamilyProperty, value); }
        }
        public static readonly DependencyProperty IconFamilyProperty = DependencyProperty.Register("IconFamily", typeof(IconFamily), typeof(IconLegendItem), new PropertyMetadata(IconFamily.Unknown, new PropertyChangedCallback(OnIconFamilySet)));



        public string IconName
        {
            get { return (string)GetValue(IconNameProperty); }
            set { SetValue(IconNameProperty, value); }
        }
        public static readonly DependencyProperty IconNameProperty = DependencyProperty.Register("IconName", typeof(string), typeof(IconLegendItem), new PropertyMetadata(null, new PropertyChangedCallback(OnIconNameSet)));



        public string LegendText
        {
            get { return (string)GetValue(LegendTextProperty); }
            set { SetValue(LegendTextProperty, value); }
        }
        public static readonly DependencyProperty LegendTextProperty = DependencyProperty.Register("LegendText", typeof(string), typeof(IconLegendItem), new PropertyMetadata(string.Empty, new PropertyChangedCallback(OnLegendTextSet)));



        public Brush IconColor
        {
            get { return (Brush)GetValue(IconColorProperty); }
            set { SetValue(IconColorProperty, value); }
        }
        public static readonly DependencyProperty IconColorProperty = DependencyProperty.Register("IconColor", typeof(Brush), typeof(IconLegendItem), new PropertyMetadata(null, new PropertyChangedCallback(OnIconColorSet)));



        public IconSize IconSize
        {
            get { return (IconSize)GetValue(IconSizeProperty); }
            set { SetValue(IconSizeProperty, value); }
        }
        /// <summary>
        /// The default is Normal. Because the callback does not run for the default, an item whose
        /// IconSize is never assigned leaves IconDimension and Dimension at whatever the view model
        /// starts with.
        /// </summary>
        public static readonly DependencyProperty IconSizeProperty = DependencyProperty.Register("IconSize", typeof(IconSize), typeof(IconLegendItem), new PropertyMetadata(IconSize.Normal, new PropertyChangedCallback(OnIconSizeSet)));



        public double IconOpacity
        {
            get { return (double)GetValue(IconOpacityProperty); }
            set { SetValue(IconOpacityProperty, value); }
        }
        /// <summary>
        /// Opacity is passed through as given, with no clamping, and the default of 1.0 is fully
        /// opaque.
        /// </summary>
        public static readonly DependencyProperty IconOpacityProperty = DependencyProperty.Register("IconOpacity", typeof(double), typeof(IconLegendItem), new PropertyMetadata(1.0, new PropertyChangedCallback(OnIconOpacitySet)));



        public bool UseLegendItemBorder
        {
            get { return (bool)GetValue(UseLegendItemBorderProperty); }
            set { SetValue(UseLegendItemBorderProperty, value); }
        }
        /// <summary>
        /// UseLegendItemBorder and ShowLegendBorder both write the same BorderWidth, 1 when true
        /// and 0 when false, so whichever changed last decides. For example, setting
        /// UseLegendItemBorder to false and then ShowLegendBorder to true gives a border width of
        /// 1.
        /// </summary>
        public static readonly DependencyProperty UseLegendItemBorderProperty = DependencyProperty.Register("UseLegendItemBorder", typeof(bool), typeof(IconLegendItem), new PropertyMetadata(true, new PropertyChangedCallback(OnUseLegendItemBorderSet)));
        


        public Brush LegendTextColor
        {
            get { return (Brush)GetValue(LegendTextColorProperty); }
            set { SetValue(LegendTextColorProperty, value); }
        }
        /// <summary>
        /// White is only the property's default; the view model receives a text brush only after a
        /// different one is assigned, and the black border brush default below behaves the same
        /// way.
        /// </summary>
        public static readonly DependencyProperty LegendTextColorProperty = DependencyProperty.Register("LegendTextColor", typeof(Brush), typeof(IconLegendItem), new PropertyMetadata(Brushes.White, new PropertyChangedCallback(OnLegendTextColorSet)));
        


        public Brush LegendBorderColor
        {
            get { return (Brush)GetValue(LegendBorderColorProperty); }
            set { SetValue(LegendBorderColorProperty, value); }
        }
        public static readonly DependencyProperty LegendBorderColorProperty = DependencyProperty.Register("LegendBorderColor", typeof(Brush), typeof(IconLegendItem), new PropertyMetadata(Brushes.Black, new PropertyChangedCallback(OnLegendBorderColorSet)));


        public bool ShowLegendBorder
        {
            get { return (bool)GetValue(ShowLegendBorderProperty); }
            set { SetValue(ShowLegendBorderProperty, value); }
        }
        public static readonly DependencyProperty ShowLegendBorderProperty = DependencyProperty.Register("ShowLegendBorder", typeof(bool), typeof(IconLegendItem), new PropertyMetadata(true, new PropertyChangedCallback(OnShowLegendBorderSet)));



        public bool ShowIcon
        {
            get { return (bool)GetValue(ShowIconProperty); }
            set { SetValue(ShowIconProperty, value); }
        }
        public static readonly DependencyProperty ShowIconProperty = DependencyProperty.Register("ShowIcon", typeof(bool), typeof(IconLegendItem), new PropertyMetadata(true, new PropertyChangedCallback(OnShowIconSet)));



        public bool UseMargins
        {
            get { return (bool)GetValue(UseMarginsProperty); }
            set { SetValue(UseMarginsProperty, value); }
        }
        public static readonly DependencyProperty UseMarginsProperty = DependencyProperty.Register("UseMargins", typeof(bool), typeof(IconLegendItem), new PropertyMetadata(true, new PropertyChangedCallback(OnUseMarginsSet)));

        #endregion

        #region Private Methods

        /// <summary>
        /// The view-model names differ from the control's: IconColor lands on Color, and
        /// LegendTextColor lands on LegendItemTextColor.
        /// </summary>
        private static void OnIconColorSet(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            (((IconLegendItem)d).DataContext as IconLegendItemViewModel).Color = (Brush)e.NewValue;
        }

        private static void OnLegendTextSet(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            (((IconLegendItem)d).DataContext as IconLegendItemViewModel).LegendText = (string)e.NewValue;
        }

        private static void OnIconNameSet(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            (((IconLegendItem)d).DataContext as IconLegendItemViewModel).IconName = (string)e.NewValue;
        }

        private static void OnIconFamilySet(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            (((IconLegendItem)d).DataContext as IconLegendItemViewModel).IconFamily = (IconFamily)e.NewValue;
        }

        private static void OnLegendTextColorSet(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            (((IconLegendItem)d).DataContext as IconLegendItemViewModel).LegendItemTextColor = (Brush)e.NewValue;
        }

        private static void OnUseLegendItemBorderSet(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            bool useBorder = (bool)e.NewValue;

            (((IconLegendItem)d).DataContext as IconLegendItemViewModel).BorderWidth = useBorder ? new Thickness(1) : new Thickness(0);
        }

        private static void OnLegendBorderColorSet(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            (((IconLegendItem)d).DataContext as IconLegendItemViewModel).LegendBorderColor = (Brush)e.NewValue;
        }

        /// <summary>
        /// This uses the same mapping as OnUseLegendItemBorderSet onto the same BorderWidth, so the
        /// two properties overwrite each other.
        /// </summary>
        private static void OnShowLegendBorderSet(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            bool showBorder = (bool)e.NewValue;

            (((IconLegendItem)d).DataContext as IconLegendItemViewModel).BorderWidth = showBorder ? new Thickness(1) : new Thickness(0);
        }

        private static void OnUseMarginsSet(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            bool useMargins = (bool)e.NewValue;
            
            IconLegendItemViewModel viewModel = (((IconLegendItem)d).DataContext as IconLegendItemViewModel);

            // With margins on, the border gets a left inset of 5 and the text gets 3 on the left
            // and 15 on the right. With margins off, the border inset is zero and the text keeps
            // only a left gap of 4, one more than when margins are on.
            viewModel.BorderMargin = useMargins ? new Thickness(5, 0, 0, 0) : new Thickness(0);
            viewModel.LegendTextMargin = useMargins ? new Thickness(3, 0, 15, 0) : new Thickness(4, 0, 0, 0);
        }

        private static void OnShowIconSet(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            (((IconLegendItem)d).DataContext as IconLegendItemViewModel).ShowIcon = (bool)e.NewValue;
        }

        private static void OnIconSizeSet(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            IconLegendItemViewModel viewModel = (((IconLegendItem)d).DataContext as IconLegendItemViewModel);
            IconSize iconSize = (IconSize)e.NewValue;

            // IconDimension is reset to 25 first, so only Large overrides it. For example, going
            // from Large to Small gives an IconDimension of 25 and a Dimension of 16, not a
            // leftover 50.
            viewModel.IconDimension = 25;

            // An IconSize not listed in this switch changes only IconDimension and leaves
            // Dimension at its previous value.
            switch (iconSize) {
                case IconSize.Large:
                    viewModel.IconDimension = 50;
                    viewModel.Dimension = 50;
                    break;
                case IconSize.Normal:
                    // Normal keeps IconDimension at 25 while Dimension is 20, so the two values
                    // differ for every size except Large.
                    viewModel.Dimension = 20;
                    break;
                case IconSize.Small:
                    viewModel.Dimension = 16;
                    break;
            }
        }

        private static void OnIconOpacitySet(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            (((IconLegendItem)d).DataContext as IconLegendItemViewModel).Opacity = (double)e.NewValue;
        }

        #endregion
    }
}
