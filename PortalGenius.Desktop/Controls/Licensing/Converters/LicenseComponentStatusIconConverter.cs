/*
 * Turns a LicenseStatus into a Bootstrap icon kind from the MahApps icon pack. Unavailable gets a
 * slashed circle, and every other status, Limited included, gets a check circle.
 */
using System;
using System.Windows;
using System.Windows.Data;
using gardaNix.PortalGenius.Licensing;

namespace gardaNix.PortalGenius.Desktop.Controls.Licensing.Converters
{
    class LicenseComponentStatusIconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (LicenseStatus)value == LicenseStatus.Unavailable ? MahApps.Metro.IconPacks.PackIconBootstrapIconsKind.SlashCircleFill : MahApps.Metro.IconPacks.PackIconBootstrapIconsKind.CheckCircleFill;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Binding back is not supported.
            return DependencyProperty.UnsetValue;
        }
    }
}
