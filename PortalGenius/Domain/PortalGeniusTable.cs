/*
 * A service table: the shared table-or-layer data plus its TableId.
 */
namespace gardaNix.PortalGenius.Domain
{
    public class PortalGeniusTable : PortalGeniusTableOrLayerBase
    {
        public int TableId { get; set; }
       
    }
}
