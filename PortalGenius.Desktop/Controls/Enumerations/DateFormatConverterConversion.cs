namespace gardaNix.PortalGenius.Desktop.Controls.Enumerations
{
    /// <summary>
    /// How DateFormatConverter writes a date: the short date alone, or the short date and the short time.
    /// </summary>
    public enum DateFormatConverterConversion
    {
        ShortDatePattern,
        LongFullDateTimePattern
    }
}
