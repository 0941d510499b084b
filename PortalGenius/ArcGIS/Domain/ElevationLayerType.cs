/*
 * Elevation layer types; Unknown is what the converter returns for unmatched text.
 */
namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    internal enum ElevationLayerType
    {
        Unknown,
        ArcGISTiledElevationServiceLayer
    }
}
