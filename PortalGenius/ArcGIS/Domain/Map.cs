/*
 * Map reference in a web mapping application, holding the web map's item id.
 */
namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    internal class Map
    {
        public string ItemId { get; set; }
    }
}
