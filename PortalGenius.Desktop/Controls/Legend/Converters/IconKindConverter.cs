/*
 * Turns an icon name string into the kind enum of the MahApps icon pack chosen by the converter
 * parameter, so one binding can serve any pack. The parameter must be a boxed IconFamily, and the
 * value's ToString() is parsed as a member name of that pack's kind enum. Names from
 * IconTypeToIconNameConverter line up with the families chosen by IconTypeToIconFamilyConverter.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;

using MahApps.Metro.IconPacks;
using gardaNix.PortalGenius.Desktop.Controls.Legend.Enumerations;
using gardaNix.WPF.Xaml;

namespace gardaNix.PortalGenius.Desktop.Controls.Legend.Converters
{
    class IconKindConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }
            string text = value.ToString();
            var iconFamily = (IconFamily)parameter;
            switch (iconFamily)
            {
                case IconFamily.IconBoxIcons:
                    // The TryParse result is not checked, so an unmatched name leaves the out
                    // variable at the enum's default, zero, value. This overload matches names
                    // case-sensitively. Example: "Globe" under Octicons gives
                    // PackIconOcticonsKind.Globe.
                    Enum.TryParse(text, out PackIconBoxIconsKind boxKind);
                    return boxKind;
                case IconFamily.Material:
                    Enum.TryParse(text, out PackIconMaterialKind material);
                    return material;
                case IconFamily.MaterialLight:
                    Enum.TryParse(text, out PackIconMaterialLightKind materialLight);
                    return materialLight;
                case IconFamily.Modern:
                    Enum.TryParse(text, out PackIconModernKind modern);
                    return modern;
                case IconFamily.Unicons:
                    Enum.TryParse(text, out PackIconUniconsKind unicons);
                    return unicons;
                case IconFamily.Octicons :
                    Enum.TryParse(text, out PackIconOcticonsKind octicons);
                    return octicons;
                case IconFamily.FontAwesome:
                    Enum.TryParse(text, out PackIconFontAwesomeKind fontawesome);
                    return fontawesome;
                case IconFamily.IconPicolIcons:
                    Enum.TryParse(text, out PackIconPicolIconsKind iconpicolicons);
                    return iconpicolicons;
            }
            // IconFamily.Unknown and any other unlisted family reach this point and produce null.
            return null;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }
    }
}
