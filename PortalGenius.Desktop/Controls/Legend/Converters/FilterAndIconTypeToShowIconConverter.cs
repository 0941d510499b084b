/*
 * Decides whether a legend icon is shown by combining two bound values: a filter string and a
 * DataGridIconType. Each listed icon type is shown only when the filter, compared
 * case-insensitively, reads "true"; Unknown and any value outside the listed cases fall to the
 * default and are always shown. Conversion runs one way only, and ConvertBack returns null.
 */
using System;
using System.Windows;
using System.Windows.Data;

using gardaNix.PortalGenius.Desktop.Controls.Legend.Enumerations;
using gardaNix.WPF.Xaml;

namespace gardaNix.PortalGenius.Desktop.Controls.Legend.Converters
{
    class FilterAndIconTypeToShowIconConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // values[0] must be a non-null string and values[1] a boxed DataGridIconType, since
            // the casts and ToLowerInvariant depend on that.
            var filter = (string)values[0];
            filter = filter.ToLowerInvariant();
            var iconType = (DataGridIconType)values[1];

            // Example: the filter "TRUE" becomes "true", so IsView is shown; "false" or "yes"
            // hides it.
            switch (iconType)
            {
                case DataGridIconType.BrokenDependenciesOrReferences:
                    return filter.Equals("true");
                case DataGridIconType.ServiceUrlBroken:
                    return filter.Equals("true");
                case DataGridIconType.HasDependenciesOrReferences:
                    return filter.Equals("true");
                case DataGridIconType.ContainsDeprecatedBaseMap:
                    return filter.Equals("true");
                case DataGridIconType.HasNoOperationalLayers:
                    return filter.Equals("true");
                case DataGridIconType.IsFeatured:
                    return filter.Equals("true");
                case DataGridIconType.IsView:
                    return filter.Equals("true");
                case DataGridIconType.IsExternalUser:
                    return filter.Equals("true");
                case DataGridIconType.IsExternalItem:
                    return filter.Equals("true");
                case DataGridIconType.IsSingleLayer:
                    return filter.Equals("true");
                case DataGridIconType.IsOriginalServiceItem:
                    return filter.Equals("true");
                default:
                    return true;
            }

        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
