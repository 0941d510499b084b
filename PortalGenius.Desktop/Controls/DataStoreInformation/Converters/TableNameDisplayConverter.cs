/*
 * Chooses the text that a DataStoreInformation row shows in a column, selected by the converter
 * parameter Domain, TableName or DataStore. A null value becomes an empty string. A value that is
 * not a DataStoreInformation, a null parameter or an unmatched parameter returns the value
 * unchanged.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace gardaNix.PortalGenius.Desktop.Controls.DataStoreInformation.Converters
{
    using gardaNix.PortalGenius.Desktop.Controls.DataStoreInformation.Domain;

    internal class TableNameDisplayConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return string.Empty;
            }

            var dataStoreInformation = value as DataStoreInformation;

            if (dataStoreInformation == null)
            {
                return value;
            }

            if (parameter != null)
            {
                if (parameter.ToString().Equals("Domain"))
                {
                    // Field rows hide the 'unknown' placeholder set by the DataStoreInformation
                    // constructor. Other row types show Domain as stored, placeholder included.
                    if (dataStoreInformation.TreeItemType.Equals(TreeItemType.Field))
                    {
                        if (!dataStoreInformation.Domain.Equals("unknown"))
                        {
                            return dataStoreInformation.Domain;
                        }

                        return string.Empty;
                    }

                    return dataStoreInformation.Domain;
                }

                if (parameter.ToString().Equals("TableName"))
                {
                    // Table names and titles appear only on their own row types, so a Field row
                    // asked for TableName yields an empty string.
                    if (!dataStoreInformation.TreeItemType.Equals(TreeItemType.Table))
                    {
                        return string.Empty;
                    }

                    return dataStoreInformation.TableName;
                }

                if (parameter.ToString().Equals("DataStore"))
                {
                    if (!dataStoreInformation.TreeItemType.Equals(TreeItemType.DataStore))
                    {
                        return string.Empty;
                    }

                    return dataStoreInformation.Title;
                }
            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
