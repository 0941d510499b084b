/*
 * Decides whether a component with a given LicenseStatus is shown. Unavailable collapses and
 * Limited is always visible. Available is visible unless the converter parameter asks for offline
 * components only. Unknown status values collapse.
 */
using System;
using System.Windows;
using System.Windows.Data;
using gardaNix.PortalGenius.Licensing;

namespace gardaNix.PortalGenius.Desktop.Controls.Licensing.Converters
{
    class LicenseComponentStatusToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The parameter must be a boxed bool or null, and null counts as false. A string
            // parameter makes this cast throw.
            var useOfflineComponentsOnly = (bool?)parameter ?? false;
            var status = (LicenseStatus)value;

            switch (status)
            {
                case LicenseStatus.Unavailable:
                    return Visibility.Collapsed;
                case LicenseStatus.Available:
                    return useOfflineComponentsOnly ? Visibility.Collapsed : Visibility.Visible;
                case LicenseStatus.Limited:
                    return Visibility.Visible;
            }

            return Visibility.Collapsed;   
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }
    }
}
