/*
 * Map service description from service JSON. Like FeatureService it has layers and tables, created
 * empty by the constructor, but it also holds an error object and tiling information; IsTiled
 * depends only on TileInfo being present.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    internal class MapService : IArcGISService<MapServiceLayer>
    {
        public MapService()
        {
            this.Layers = new List<MapServiceLayer>();
            this.Tables = new List<Table>();
        }

        public object Error { get; set; }

        public List<MapServiceLayer> Layers { get; set; }
        public List<Table> Tables { get; set; }

        [JsonProperty]
        internal int Size { get; set; }

        public string Capabilities { get; set; }

        public bool SyncEnabled { get; set; }

        public ChangeTrackingInfo ChangeTrackingInfo { get; set; }

        public bool HasVersionedData { get; set; }

        public TileInformation TileInfo { get; set; }

        /// <summary>
        /// True whenever a tileInfo object was read, whatever its rows and cols.
        /// </summary>
        public bool IsTiled => TileInfo != null;

        public string ServiceItemId { get; set; }
    }
}
