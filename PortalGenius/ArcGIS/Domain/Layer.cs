/*
 * Common fields of a service layer read from JSON, on top of the id and name it inherits.
 * Subclasses override GetCapabilities because each service gives capabilities in its own form.
 */
using System.Text;
using Newtonsoft.Json;

namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    internal class Layer : ArcGISServiceItem
    {
        [JsonProperty]
        public string Description { get; set; }

        [JsonProperty]
        public string Alias { get; set; }

        /// <summary>
        /// The JSON "type" key lands here, not in GeometryType.
        /// </summary>
        [JsonProperty("Type")]
        public string LayerType { get; set; }

        [JsonProperty]
        public string GeometryType { get; set; }

        [JsonProperty]
        public double MinScale { get; set; }

        [JsonProperty]
        public double MaxScale { get; set; }

        [JsonProperty]
        public Extent Extent { get; set; }

        /// <summary>
        /// The base returns an empty string; FeatureServiceLayer and SceneServiceLayer override it.
        /// </summary>
        public virtual string GetCapabilities()
        {
            return string.Empty;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("----- layer -----");
            sb.AppendLine($"id: {Id}");
            sb.AppendLine($"name: {Name}");

            // GeometryType is printed under the label "layer type".
            sb.AppendLine($"layer type: {GeometryType}");

            sb.AppendLine();

            return sb.ToString();
        }
    }
}
