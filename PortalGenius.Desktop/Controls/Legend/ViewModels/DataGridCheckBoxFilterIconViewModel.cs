/*
 * Plain data holder that DataGridCheckBoxFilterIcon fills from its properties; it raises no change
 * notifications.
 */
namespace gardaNix.PortalGenius.Desktop.Controls.Legend.ViewModels
{
    using Enumerations;

    internal class DataGridCheckBoxFilterIconViewModel
    {
        public string TrueText { get; set; }
        public string FalseText { get; set; }
        public string FilterValue { get; set; }
        public DataGridIconType DataGridIconType { get; set; }
    }
}
