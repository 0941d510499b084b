/*
 * How often a web hook schedule recurs: a frequency text and an interval.
 */
namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    internal class WebHookScheduleRecurrenceInfo
    {
        public string Frequency { get; set; }

        public int Interval { get; set; }
    }
}
