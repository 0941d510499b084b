/*
 * Standalone table in a web map, given by item id, title and url.
 */
namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    internal class WebMapTable
    {
        public string ItemId { get; set; }
        public string Title { get; set; }

        public string Url{ get; set; }
    }
}
