/*
 * Feature service description read from service JSON. It exposes layers and tables through
 * IArcGISService and carries optional service settings that keep their defaults when the reply
 * lacks them. The constructor creates empty Layers and Tables, so their counts can be read even if
 * the JSON has neither.
 */
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;

namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    internal class FeatureService : IArcGISService<FeatureServiceLayer>
    {
        public FeatureService()
        {
            this.Layers = new List<FeatureServiceLayer>();
            this.Tables = new List<Table>();
        }

        /// <summary>
        /// Has no JsonProperty but is public, so it is filled from JSON only if a matching key
        /// exists; otherwise it must be assigned.
        /// </summary>
        public string ServiceItemId { get; set; }

        /// <summary>
        /// Internal, so only the JsonProperty attribute lets Newtonsoft fill it.
        /// </summary>
        [JsonProperty]
        internal int Size { get; set; }


        #region Properties von IArcGISService

        [JsonProperty("Layers")]
        public List<FeatureServiceLayer> Layers { get; set; }

        [JsonProperty]
        public List<Table> Tables { get; set; }

        #endregion   

        #region properties, which are optional in api

        public bool HasVersionedData { get; set; }

        public string Capabilities { get; set; }

        public bool SyncEnabled { get; set; }

        public EditorTrackingInfo EditorTrackingInfo { get; set; }

        public bool AllowGeometryUpdates { get; set; }

        public ChangeTrackingInfo ChangeTrackingInfo { get; set; }

        public int MaxRecordCount { get; set; }
        #endregion

        /// <summary>
        /// Short summary for logs; it reads Layers.Count and Tables.Count, so neither list may be
        /// null.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine("----- feature service -----");
            sb.AppendLine($"service item id: {ServiceItemId}");
            sb.AppendLine($"layers: {Layers.Count}");
            sb.AppendLine($"tables: {Tables.Count}");

            sb.AppendLine();

            return sb.ToString();
        }
    }
}
