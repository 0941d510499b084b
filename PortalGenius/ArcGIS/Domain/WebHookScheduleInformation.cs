/*
 * Schedule of a web hook, with name, state and recurrence.
 */
namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    internal class WebHookScheduleInformation
    {
        public string Name { get; set; }
        public string State { get; set; }

        public WebHookScheduleRecurrenceInfo RecurrenceInfo { get; set; }
    }
}
