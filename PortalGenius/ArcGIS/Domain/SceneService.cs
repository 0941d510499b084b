/*
 * Scene service description from service JSON, with typed scene layers, tables and capabilities.
 * The constructor creates empty Layers and Tables, and GetCapabilities on each layer joins that
 * layer's capability list.
 */
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;

namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    internal class SceneService: IArcGISService<SceneServiceLayer>
    {
        public SceneService()
        {
            Layers = new List<SceneServiceLayer>();
            Tables = new List<Table>();
        }

        [JsonProperty]
        public string ServiceItemId { get; set; }

        [JsonProperty("Layers")]
        public List<SceneServiceLayer> Layers { get; set; }
        public List<Table> Tables { get; set; }

        public string Capabilities { get; set; }

        /// <summary>
        /// Raw number as delivered in the JSON; no conversion is made.
        /// </summary>
        public long LastCached { get; set; }

        /// <summary>
        /// Summary for logs with the item id and layer count only; tables are not listed.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine("----- feature service -----");
            sb.AppendLine($"service item id: {ServiceItemId}");
            sb.AppendLine($"layers: {Layers.Count}");

            sb.AppendLine();

            return sb.ToString();
        }
    }
}
