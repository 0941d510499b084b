/*
 * Plain holder for an icon type and a string value, with no change notification.
 */
namespace gardaNix.PortalGenius.Desktop.Controls.Legend.ViewModels
{
    using Enumerations;

    internal class DataGridCheckBoxIconViewModel
    {
        public string Value { get; set; }
        public DataGridIconType DataGridIconType { get; set; }
    }
}
