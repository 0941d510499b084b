/*
 * Maps a geometry type to the pack URI path of a PNG in the GeometryTypeIcons folder of the
 * Controls assembly; ConvertBack returns UnsetValue, so bindings only flow one way.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using gardaNix.PortalGenius.Domain;

namespace gardaNix.PortalGenius.Desktop.Controls.Converters
{
    internal class GeometryTypeToIconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The bound value must be the geometry type enum; null or another type makes the cast
            // throw.
            PortalGeniusGeometryType type = (PortalGeniusGeometryType)value;

            string geometryIcon;

            switch (type)
            {
                case PortalGeniusGeometryType.Point:
                    geometryIcon = "point";
                    break;
                case PortalGeniusGeometryType.Polyline:
                    geometryIcon = "line";
                    break;
                case PortalGeniusGeometryType.Polygon:
                    geometryIcon = "polygon";
                    break;
                default:
                    geometryIcon = "unknown";
                    break;
            }

            // For example Polyline gives the path ending in line.png, and any value without a case
            // gives unknown.png.
            return "/gardaNix.PortalGenius.Desktop.Controls;component/GeometryTypeIcons/" + geometryIcon + ".png";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }
    }
}
