/*
 * Turns a count into a Visibility: a value whose text parses as an int greater than zero becomes
 * Visible, and anything else becomes StateWhenNotVisible.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace gardaNix.PortalGenius.Desktop.Controls.Converters
{
    public class CountToVisibilityConverter : IValueConverter
    {
        public CountToVisibilityConverter()
        {
            // Hidden keeps the element's layout space; setting Collapsed in XAML removes the space
            // instead.
            StateWhenNotVisible = Visibility.Hidden;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == DependencyProperty.UnsetValue || value == null) return StateWhenNotVisible;
            // The value goes through ToString, so 3 or "3" give Visible, while 0, -2, 3.5 or a
            // number beyond int range give the not-visible state.
            return !int.TryParse(value.ToString(), out int count) ? StateWhenNotVisible :
                count > 0 ? Visibility.Visible : StateWhenNotVisible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }

        public Visibility StateWhenNotVisible { get; set; }
    }
}
