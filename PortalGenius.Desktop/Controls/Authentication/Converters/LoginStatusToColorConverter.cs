/*
 * Maps a boolean login status to one of two brushes supplied through properties, for one-way
 * bindings.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace gardaNix.PortalGenius.Desktop.Controls.Authentication.Converters;

internal class LoginStatusToColorConverter : IValueConverter
{
    public SolidColorBrush LoginNotOkColor { get; set; }
    public SolidColorBrush LoginOkColor { get; set; }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // The value is unboxed to bool, so a null or non-boolean binding value throws instead of
        // falling back to a default brush.
        if (!(bool)value) return LoginNotOkColor;

        return LoginOkColor;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return DependencyProperty.UnsetValue;
    }
}
