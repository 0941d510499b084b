/*
 * Layer extent from service JSON; only its spatial reference is kept.
 */
namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    public class Extent
    {
        public SpatialReference SpatialReference { get; set; }
    }
}
