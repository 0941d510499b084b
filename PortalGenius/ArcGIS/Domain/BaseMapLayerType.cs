/*
 * Layer types inside a basemap; BaseMapLayerTypeConverter turns JSON text into these and falls
 * back to Unknown.
 */
namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    internal enum BaseMapLayerType
    {
        Unknown,
        ArcGISTiledMapServiceLayer,
        VectorTileLayer,
        OpenStreetMap,
        ArcGISMapServiceLayer,
        FeatureLayer,
        WMS
    }
}
