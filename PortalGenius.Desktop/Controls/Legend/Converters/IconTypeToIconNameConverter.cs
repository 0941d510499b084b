/*
 * Gives each DataGridIconType the name of its glyph as a string, mostly taken from ToString() on a
 * pack kind enum member, so the name tracks that enum. Strings of this form can be parsed back by
 * IconKindConverter or by IconLegendItemViewModel.IconName. This works when they are paired with
 * the family that IconTypeToIconFamilyConverter returns for the same type.
 */
using System;
using System.Windows;
using System.Windows.Data;

using gardaNix.PortalGenius.Desktop.Controls.Legend.Enumerations;
using MahApps.Metro.IconPacks;

namespace gardaNix.PortalGenius.Desktop.Controls.Legend.Converters
{
    class IconTypeToIconNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            switch ((DataGridIconType)value)
            {
                // BrokenDependenciesOrReferences and ServiceUrlBroken share the LinkBroken glyph.
                // IconTypeToIconColorConverter tells them apart by color, red versus orange.
                case DataGridIconType.BrokenDependenciesOrReferences:
                    return PackIconUniconsKind.LinkBroken.ToString();
                case DataGridIconType.ServiceUrlBroken:
                    return PackIconUniconsKind.LinkBroken.ToString();
                case DataGridIconType.HasDependenciesOrReferences:
                    return PackIconUniconsKind.LinkAlt.ToString();
                case DataGridIconType.HasNoOperationalLayers:
                    return PackIconModernKind.Map.ToString();
                case DataGridIconType.ContainsDeprecatedBaseMap:
                    return PackIconOcticonsKind.Globe.ToString();
                case DataGridIconType.IsFeatured:
                    return PackIconFontAwesomeKind.StarRegular.ToString();
                case DataGridIconType.IsView:
                    return PackIconMaterialKind.TableEye.ToString();
                case DataGridIconType.IsExternalUser:
                    return PackIconBoxIconsKind.RegularUserPlus.ToString();
                case DataGridIconType.IsExternalItem:
                    return PackIconUniconsKind.Plus.ToString();
                case DataGridIconType.IsSingleLayer:
                    // IsSingleLayer is the only case given as a literal rather than an enum
                    // member's ToString(), so a rename in the pack enum is not caught here. Its
                    // name is paired with the Unicons family.
                    return "LayerGroupSlash";
                case DataGridIconType.IsOriginalServiceItem:
                    return PackIconUniconsKind.PostStamp.ToString();
                default:
                    return "unknown";
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }
    }
}
