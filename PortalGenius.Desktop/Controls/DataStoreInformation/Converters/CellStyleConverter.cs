/*
 * Picks cell styling for tree grid rows, with the converter parameter naming the target property:
 * Background, Foreground or FontWeight. For TreeNode values the choice depends on node level:
 * top-level rows are dark with bold white text, second-level rows are light gray, and deeper rows
 * are white with black text. For DataStoreInformation values only Foreground and FontWeight are
 * handled, keyed on whether the item is a DataStore. Any other combination returns null.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace gardaNix.PortalGenius.Desktop.Controls.DataStoreInformation.Converters
{
    using gardaNix.PortalGenius.Desktop.Controls.DataStoreInformation.Domain;

    internal class CellStyleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string property = parameter.ToString();

            if (value is Syncfusion.UI.Xaml.TreeGrid.TreeNode && property.Equals("Background"))
            {
                var node = value as Syncfusion.UI.Xaml.TreeGrid.TreeNode;
                // Level 0 gets an opaque dark gray and level 1 an opaque light gray, and each call
                // creates a new brush.
                if (node.Level == 0)
                {
                    return new SolidColorBrush(Color.FromArgb(255, 104, 106, 118));
                }

                if (node.Level == 1)
                {
                    return new SolidColorBrush(Color.FromArgb(255, 221, 221, 221));
                }

                return new SolidColorBrush(Colors.White);
            }

            if (value is Syncfusion.UI.Xaml.TreeGrid.TreeNode && property.Equals("Foreground"))
            {
                if ((value as Syncfusion.UI.Xaml.TreeGrid.TreeNode).Level == 0)
                {
                    return Brushes.White;
                }

                return Brushes.Black;
            }

            if (value is Syncfusion.UI.Xaml.TreeGrid.TreeNode && property.Equals("FontWeight"))
            {
                // For non-negative levels, a level below 1 means level 0, which matches the white
                // foreground chosen above.
                if ((value as Syncfusion.UI.Xaml.TreeGrid.TreeNode).Level < 1)
                {
                    return FontWeights.Bold;
                }

                return FontWeights.Normal;
            }

            // DataStoreInformation values have no Background branch, so a Background request for
            // them falls through to null.
            if (value is DataStoreInformation)
            {
                var item = value as DataStoreInformation;

                if (property.Equals("Foreground"))
                {
                    if (item.TreeItemType == TreeItemType.DataStore)
                    {
                        return Brushes.White;
                    }

                    return Brushes.Black;
                }

                if (property.Equals("FontWeight"))
                {
                    if (item.TreeItemType == TreeItemType.DataStore)
                    {
                        return FontWeights.Bold;
                    }

                    return FontWeights.Normal;
                }
            }

            return null;
        }

        /// <summary>
        /// The conversion works one way only: converting back throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
