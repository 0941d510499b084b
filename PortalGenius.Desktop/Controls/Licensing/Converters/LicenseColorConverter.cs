/*
 * Picks a brush for a license for a one-way WPF binding: missing or expired licenses get
 * NotOkColor, licenses that report expiring get IsExpiringColor, and any other license gets white.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using gardaNix.PortalGenius.Licensing;

namespace gardaNix.PortalGenius.Desktop.Controls.Licensing.Converters
{
    class LicenseColorConverter : IValueConverter
    {
        public SolidColorBrush NotOkColor { get; set; }
        public SolidColorBrush IsExpiringColor { get; set; }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var license = (PortalGeniusLicense)value;
            if (license == null) return NotOkColor;
            // Expiry is tested before IsExpiring, so an expired license gets NotOkColor even if it
            // also reports expiring.
            if (!license.IsNotExpired) return NotOkColor;
            if (license.IsExpiring) return IsExpiringColor;
            return Brushes.White;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }
    }
}
