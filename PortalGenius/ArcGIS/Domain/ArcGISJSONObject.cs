/*
 * Carries a raw JSON string for an entity. Until they are assigned, EntityId holds "invalid" and
 * Type is Unknown.
 */
using gardaNix.PortalGenius.Domain.ArcGIS.Database;

namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    public class ArcGISJSONObject
    {
        public ArcGISJSONObject()
        {
            EntityId = "invalid";
            Type = ArcGISJSONObjectType.Unknown;
        }

        public string EntityId { get; set; }
        public string Data { get; set; }
        public ArcGISJSONObjectType Type { get; set; }
    }
}
