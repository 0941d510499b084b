/*
 * Web scene content: MapOrScene plus a ground, which the constructor creates empty.
 */
using Newtonsoft.Json;

namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    internal class WebScene : MapOrScene
    {
        public WebScene()
        {
            Ground = new Ground();
        }

        public Ground Ground { get; set; }
    }
}
