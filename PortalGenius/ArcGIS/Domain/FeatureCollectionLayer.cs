/*
 * One layer of a feature collection, with its title and definition.
 */
using Newtonsoft.Json;

namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    internal class FeatureCollectionLayer
    {
        [JsonProperty]
        internal LayerDefinition LayerDefinition { get; set; }

        [JsonProperty] 
        internal string Title { get; set; }
    }
}
