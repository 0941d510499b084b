/*
 * Formats a bound DateTime with the current culture's short date pattern and adds the short time
 * pattern when the parameter selects the long full mode; converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using gardaNix.PortalGenius.Desktop.Controls.Enumerations;

namespace gardaNix.PortalGenius.Desktop.Controls.Converters
{
    internal class DateFormatConverter : IValueConverter
    {
        #region Implementation of IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boxed DateTime; null or another type makes this cast throw.
            DateTime datetime = (DateTime)value;
            DateFormatConverterConversion mode = DateFormatConverterConversion.ShortDatePattern;

            // Without a parameter the mode stays short date; a parameter must be the enum value
            // itself, since a plain string fails the cast.
            if (parameter != null) mode = (DateFormatConverterConversion)parameter;

            // Only LongFullDateTimePattern adds the time, joined to the date by one space; every
            // other mode falls through to the date alone.
            if (mode == DateFormatConverterConversion.LongFullDateTimePattern)
                return datetime.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern) + " " +
                       datetime.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern);
            return datetime.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
