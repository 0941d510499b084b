/*
 * Picks the brush for a legend icon from its DataGridIconType, sorting the types into three
 * groups. Seven types share one hex color built by BrushHelper, HasNoOperationalLayers and
 * ServiceUrlBroken use Brushes.Orange, and everything else falls to Brushes.Red. Conversion is
 * one-way, and ConvertBack returns DependencyProperty.UnsetValue.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

using gardaNix.WPF.Xaml;
using gardaNix.PortalGenius.Desktop.Controls.Legend.Enumerations;

namespace gardaNix.PortalGenius.Desktop.Controls.Legend.Converters
{
    class IconTypeToIconColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a boxed DataGridIconType, because the unboxing cast throws for
            // null or for any other type.
            switch ((DataGridIconType)value)
            {
                case DataGridIconType.HasDependenciesOrReferences:
                    return BrushHelper.HexCodeToSolidColorBrush("#81B844");
                case DataGridIconType.IsFeatured:
                    return BrushHelper.HexCodeToSolidColorBrush("#81B844");
                case DataGridIconType.IsView:
                    return BrushHelper.HexCodeToSolidColorBrush("#81B844");
                case DataGridIconType.IsExternalUser:
                    return BrushHelper.HexCodeToSolidColorBrush("#81B844");
                case DataGridIconType.IsExternalItem:
                    return BrushHelper.HexCodeToSolidColorBrush("#81B844");
                case DataGridIconType.HasNoOperationalLayers:
                    return Brushes.Orange;
                case DataGridIconType.ServiceUrlBroken:
                    return Brushes.Orange;
                case DataGridIconType.IsSingleLayer:
                    return BrushHelper.HexCodeToSolidColorBrush("#81B844");
                case DataGridIconType.IsOriginalServiceItem:
                    return BrushHelper.HexCodeToSolidColorBrush("#81B844");
                // The default covers BrokenDependenciesOrReferences, ContainsDeprecatedBaseMap and
                // Unknown, which have no case of their own, so they render red.
                default:
                    return Brushes.Red;
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }
    }
}
