/*
 * Shows bound content only when a license object is present. Null collapses it, and any license,
 * expired or not, makes it visible. ConvertBack returns UnsetValue.
 */
using System;
using System.Windows;
using System.Windows.Data;
using gardaNix.PortalGenius.Licensing;

namespace gardaNix.PortalGenius.Desktop.Controls.Licensing.Converters
{
    class LicenseVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var license = (PortalGeniusLicense)value;
            if (license == null) return Visibility.Collapsed;
            return Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }
    }
}
