/*
 * Content shared by web maps and web scenes: operational layers, tables and basemap. The
 * constructor creates empty instances of all three, so code walking them needs no null check when
 * the JSON leaves them out.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    internal class MapOrScene
    {
        public MapOrScene()
        {
            BaseMap = new BaseMap();
            OperationalLayers = new List<OperationalLayer>();
            Tables = new List<WebMapTable>();
        }

        public List<OperationalLayer> OperationalLayers { get; set; }

        public List<WebMapTable> Tables { get; set; }

        public BaseMap BaseMap{ get; set; }
    }
}
