/*
 * Ground of a web scene; its elevation layers start as an empty list.
 */
using System.Collections.Generic;

namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    internal class Ground
    {
        public Ground()
        {
            Layers = new List<ElevationLayer>();
        }

        public List<ElevationLayer> Layers { get; set; }
    }
}
