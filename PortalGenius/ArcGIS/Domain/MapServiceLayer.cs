/*
 * Layer of a map service; adds nothing to Layer, so GetCapabilities returns empty.
 */
namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    internal class MapServiceLayer : Layer
    {
    }
}
