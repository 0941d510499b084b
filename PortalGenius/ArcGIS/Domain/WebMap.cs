/*
 * Web map content, the same as MapOrScene with nothing added.
 */
using Newtonsoft.Json;

namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    internal class WebMap : MapOrScene
    {
    }
}
