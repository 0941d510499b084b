/*
 * A service layer. It adds a layer id, description, alias, layer type and capabilities to the
 * shared table-or-layer data. It also holds geometry type with Z and M flags, a min/max scale
 * range and a WKID.
 */
namespace gardaNix.PortalGenius.Domain
{
    public class PortalGeniusLayer : PortalGeniusTableOrLayerBase
    {
        public int LayerId { get; set; }
        public string Description { get; set; }
        public string Alias { get; set; }
        public string LayerType { get; set; }
        public string Capabilities { get; set; }
        public PortalGeniusGeometryType GeometryType { get; set; }
        public bool HasZ { get; set; }
        public bool HasM { get; set; }
        public double MinScale { get; set; }
        public double MaxScale { get; set; }
        public int WKID { get; set; }
    }
}
