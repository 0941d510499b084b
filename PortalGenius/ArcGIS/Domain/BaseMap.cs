/*
 * Groups the base map layers and elevation layers of a map. Both lists start empty rather than
 * null.
 */
using System.Collections.Generic;

namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    internal class BaseMap
    {
        public BaseMap()
        {
            BaseMapLayers = new List<BaseMapLayer>();
            ElevationLayers = new List<ElevationLayer>();
        }
        public List<BaseMapLayer> BaseMapLayers { get; set; }
        public List<ElevationLayer> ElevationLayers { get; set; }
    }
}
