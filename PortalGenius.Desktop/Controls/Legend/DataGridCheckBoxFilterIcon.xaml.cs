/*
 * Backs a filter icon with a view model that mirrors four dependency properties. The constructor
 * creates a DataGridCheckBoxFilterIconViewModel as DataContext. Each property's change callback
 * then copies the new value onto the matching view-model property. Those view-model members are
 * plain auto-properties, so the copy is a one-way push from the control to the object the XAML
 * sees.
 */
namespace gardaNix.PortalGenius.Desktop.Controls.Legend
{
    using Enumerations;
    using System.Windows;
    using System.Windows.Controls;
    using ViewModels;
    /// <summary>
    /// Interaction logic for DataGridCheckBoxFilterIcon.xaml
    /// </summary>
    public partial class DataGridCheckBoxFilterIcon : UserControl
    {

        public DataGridCheckBoxFilterIcon()
        {
            this.InitializeComponent();
            // This must stay after InitializeComponent and inside the constructor, because every
            // change callback below reads DataContext and casts it to this view model. If a parent
            // replaces DataContext, the as-cast yields null and the next callback throws.
            this.DataContext = new DataGridCheckBoxFilterIconViewModel();
        }

        public string FilterValue
        {
            get { return (string)GetValue(FilterValueProperty); }
            set { SetValue(FilterValueProperty, value); }
        }
        /// <summary>
        /// The callback runs only when the value actually changes. Setting FilterValue to an empty
        /// string, the registered default, never reaches the view model, whose FilterValue then
        /// stays null.
        /// </summary>
        public static readonly DependencyProperty FilterValueProperty = DependencyProperty.Register("FilterValue", typeof(string), typeof(DataGridCheckBoxFilterIcon), new PropertyMetadata(string.Empty, new PropertyChangedCallback(OnFilterValueSet)));

        public DataGridIconType DataGridIconType
        {
            get { return (DataGridIconType)GetValue(DataGridIconTypeProperty); }
            set { SetValue(DataGridIconTypeProperty, value); }
        }
        /// <summary>
        /// The default is Unknown. As with the other properties, assigning Unknown calls no
        /// callback, and the view model's DataGridIconType stays untouched.
        /// </summary>
        public static readonly DependencyProperty DataGridIconTypeProperty = DependencyProperty.Register("DataGridIconType", typeof(DataGridIconType), typeof(DataGridCheckBoxFilterIcon), new PropertyMetadata(DataGridIconType.Unknown, new PropertyChangedCallback(OnDataGridIconTypeSet)));
    
        public string TrueText
        {
            get { return (string)GetValue(TrueTextProperty); }
            set { SetValue(TrueTextProperty, value); }
        }
        public static readonly DependencyProperty TrueTextProperty = DependencyProperty.Register("TrueText", typeof(string), typeof(DataGridCheckBoxFilterIcon), new PropertyMetadata(string.Empty, new PropertyChangedCallback(OnTrueTextSet)));

        public string FalseText
        {
            get { return (string)GetValue(FalseTextProperty); }
            set { SetValue(FalseTextProperty, value); }
        }
        public static readonly DependencyProperty FalseTextProperty = DependencyProperty.Register("FalseText", typeof(string), typeof(DataGridCheckBoxFilterIcon), new PropertyMetadata(string.Empty, new PropertyChangedCallback(OnFalseTextSet)));


        private static void OnTrueTextSet(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            (((DataGridCheckBoxFilterIcon)d).DataContext as DataGridCheckBoxFilterIconViewModel).TrueText = (string)e.NewValue;
        } 
        
        private static void OnFalseTextSet(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            (((DataGridCheckBoxFilterIcon)d).DataContext as DataGridCheckBoxFilterIconViewModel).FalseText = (string)e.NewValue;
        } 

        private static void OnFilterValueSet(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            (((DataGridCheckBoxFilterIcon)d).DataContext as DataGridCheckBoxFilterIconViewModel).FilterValue = (string)e.NewValue;
        }

        private static void OnDataGridIconTypeSet(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            (((DataGridCheckBoxFilterIcon)d).DataContext as DataGridCheckBoxFilterIconViewModel).DataGridIconType = (DataGridIconType)e.NewValue;
        }
    }
}
