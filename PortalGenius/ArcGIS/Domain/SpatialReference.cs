/*
 * Spatial reference given only by its well-known id number.
 */
namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    public class SpatialReference
    {
        public int Wkid { get; set; }
    }
}
