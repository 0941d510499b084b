/*
 * Builds the license status text. It returns NotSignedInText when there is no license and
 * ExpiredText once the license has expired. While the license is expiring, it returns
 * IsExpiringText filled with the whole days left. In any other case it returns an empty string.
 */
using System;
using System.Windows;
using System.Windows.Data;
using gardaNix.PortalGenius.Licensing;

namespace gardaNix.PortalGenius.Desktop.Controls.Licensing.Converters
{
    class LicenseStatusConverter : IValueConverter
    {
        public string NotSignedInText { get; set; }
        public string ExpiredText { get; set; }
        public string IsExpiringText { get; set; }
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var license = (PortalGeniusLicense)value;
            if (license == null) return NotSignedInText;
            if (license != null && !license.IsNotExpired) return ExpiredText;
            if (license != null && license.IsExpiring)
            {
                // TimeSpan.Days truncates, so 2 days and 23 hours left shows as 2. The count fills
                // placeholder {0} of IsExpiringText.
                var daysLeft = license.ExpirationDate - DateTime.Now; 
                return string.Format(IsExpiringText, daysLeft.Days);
            }
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }
    }
}
