using System;
using System.Windows.Data;

namespace gardaNix.PortalGenius.Desktop.Controls.DockPanels.Converters
{
    /// <summary>
    /// Hands the menus their entity and project as the object array they read: [0] the entity, [1]
    /// the project. A copy is returned, so each change reaches the menu as a new value.
    /// </summary>
    internal class EntityInformationConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return values.Clone();
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
