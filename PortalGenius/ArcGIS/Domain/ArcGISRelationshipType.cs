/*
 * Kinds of relationship between portal items, such as map to service; Unknown is the zero default.
 */
namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    public enum ArcGISRelationshipType
    {
        Unknown,
        Map2Service,
        Map2FeatureCollection,
        WMA2Code,
        Service2Data,
        Service2Service,
        Service2Layer
    }
}
