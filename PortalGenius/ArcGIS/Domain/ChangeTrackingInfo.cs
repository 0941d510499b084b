/*
 * Holds the last sync date as a raw long stamp.
 */
namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    internal class ChangeTrackingInfo
    {
        public long LastSyncDate { get; set; }
    }
}
