/*
 * Turns a bool into a Bootstrap icon kind, Check for true and X for false, for one-way bindings.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using MahApps.Metro.IconPacks;

namespace gardaNix.PortalGenius.Desktop.Controls.Converters
{
    internal class IconCheckboxIconConverter : IValueConverter
    {
        #region Implementation of IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boxed bool; null makes the unboxing throw instead of picking an
            // icon.
            return (bool)value ? PackIconBootstrapIconsKind.Check : PackIconBootstrapIconsKind.X;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }

        #endregion
    }
}
