/*
 * One-way converter that turns a boolean login status into a Bootstrap icon kind: a check mark for
 * true, an X for false.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using MahApps.Metro.IconPacks;

namespace gardaNix.PortalGenius.Desktop.Controls.Authentication.Converters;

internal class LoginStatusToIconConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return (bool)value
            ? PackIconBootstrapIconsKind.CheckLg
            : PackIconBootstrapIconsKind.XLg;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Converting back is not supported; UnsetValue leaves the source untouched.
        return DependencyProperty.UnsetValue;
    }
}
