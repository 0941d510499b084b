/*
 * Layer definition inside a feature collection, holding id and name.
 */
using Newtonsoft.Json;

namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    internal class LayerDefinition
    {
        [JsonProperty]
        internal int Id { get; set; }

        [JsonProperty]
        internal string Name { get; set; }
    }
}
