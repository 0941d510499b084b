/*
 * Geometry kinds as named in the ArcGIS REST API; Unknown is the zero default.
 */
namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    public enum ArcGISGeometryType
    {
        Unknown,
        esriGeometryPolygon,
        esriGeometryPolyline,
        esriGeometryPoint
    }
}
