/*
 * A portal role with id, name and description, each bound from JSON through [JsonProperty].
 */
using Newtonsoft.Json;

namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    internal class ArcGISRole
    {
        [JsonProperty]
        internal string Id { get; set; }
        [JsonProperty]
        internal string Name { get; set; }
        [JsonProperty]
        internal string Description { get; set; }
    }
}
