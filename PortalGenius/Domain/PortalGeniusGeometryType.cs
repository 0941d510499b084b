/*
 * Geometry kinds a feature can have; the first, Unknown, is zero.
 */
namespace gardaNix.PortalGenius.Domain
{
    public enum PortalGeniusGeometryType
    {
        Unknown,
        Point,
        Polyline,
        Polygon
    }
}
