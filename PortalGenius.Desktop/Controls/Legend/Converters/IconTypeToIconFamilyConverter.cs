/*
 * Maps each DataGridIconType to the IconFamily whose pack holds its glyph, and maps Unknown or
 * unlisted values to IconFamily.Unknown. The family chosen here must match the pack whose member
 * name IconTypeToIconNameConverter returns for the same type. IconKindConverter parses that name
 * only within the family it is given, so changing one mapping means changing the other.
 */
using System;
using System.Windows;
using System.Windows.Data;
using gardaNix.PortalGenius.Desktop.Controls.Legend.Enumerations;

namespace gardaNix.PortalGenius.Desktop.Controls.Legend.Converters
{
    class IconTypeToIconFamilyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Six of the eleven named types share Unicons, and each of the other five uses a
            // different pack.
            switch ((DataGridIconType)value)
            {
                case DataGridIconType.BrokenDependenciesOrReferences:
                    return IconFamily.Unicons;
                case DataGridIconType.ServiceUrlBroken:
                    return IconFamily.Unicons;
                case DataGridIconType.HasDependenciesOrReferences:
                    return IconFamily.Unicons;
                case DataGridIconType.HasNoOperationalLayers:
                    return IconFamily.Modern;
                case DataGridIconType.ContainsDeprecatedBaseMap:
                    return IconFamily.Octicons;
                case DataGridIconType.IsFeatured:
                    return IconFamily.FontAwesome;
                case DataGridIconType.IsView:
                    return IconFamily.Material;
                case DataGridIconType.IsExternalUser:
                    return IconFamily.IconBoxIcons;
                case DataGridIconType.IsExternalItem:
                    return IconFamily.Unicons;
                case DataGridIconType.IsSingleLayer:
                    return IconFamily.Unicons;
                case DataGridIconType.IsOriginalServiceItem:
                    return IconFamily.Unicons;
                // With a parameter of IconFamily.Unknown, IconKindConverter has no matching case
                // and returns null.
                default:
                    return IconFamily.Unknown;
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }
    }
}
