/*
 * Tile grid size of a tiled map service, in rows and columns.
 */
namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    internal class TileInformation
    {
        public int Rows { get; set; }
        public int Cols { get; set; }
    }
}
