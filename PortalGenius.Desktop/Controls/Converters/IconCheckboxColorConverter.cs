/*
 * Picks one of two brushes set on the converter from a bool: false gives NotAvailableColor and
 * true gives AvailableColor.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace gardaNix.PortalGenius.Desktop.Controls.Converters
{
    internal class IconCheckboxColorConverter : IValueConverter
    {
        /// <summary>
        /// Both brushes stay null until assigned, for instance where the converter is declared as a
        /// XAML resource.
        /// </summary>
        public SolidColorBrush NotAvailableColor { get; set; }
        public SolidColorBrush AvailableColor { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (bool)value == false ? NotAvailableColor : AvailableColor;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }
    }
}
