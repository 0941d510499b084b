/*
 * Basemap kinds read by BaseMapTypeConverter, which yields Unknown for text it cannot match.
 */
namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    internal enum BaseMapType
    {
        Unknown,
        VectorTileLayer,
        OpenStreetMap,
        WMS,
        ArcGISService
    }
}
