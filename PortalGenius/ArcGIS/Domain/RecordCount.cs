/*
 * Reply holding a single record count.
 */
namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    internal class RecordCount
    {
        public int Count { get; set; }
    }
}
