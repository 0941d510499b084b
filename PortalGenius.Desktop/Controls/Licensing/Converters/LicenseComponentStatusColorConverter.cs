/*
 * Maps a LicenseStatus to one of three brushes set through its properties. Any value outside the
 * three named members falls back to NotAvailable. ConvertBack returns
 * DependencyProperty.UnsetValue, so only one-way bindings work.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using gardaNix.PortalGenius.Licensing;

namespace gardaNix.PortalGenius.Desktop.Controls.Licensing.Converters
{
    class LicenseComponentStatusColorConverter : IValueConverter
    {
        public SolidColorBrush NotAvailable { get; set; }
        public SolidColorBrush Limited { get; set; }
        public SolidColorBrush Available { get; set; }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Unboxing a null value throws here rather than falling back to NotAvailable.
            var status = (LicenseStatus)value;

            switch (status)
            {
                case LicenseStatus.Limited:
                    return Limited;
                case LicenseStatus.Available:
                    return Available;
                case LicenseStatus.Unavailable:
                    return NotAvailable;
            }

            // Reached only for enum values that are not named above, such as an integer cast to
            // LicenseStatus.
            return NotAvailable;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }
    }
}
