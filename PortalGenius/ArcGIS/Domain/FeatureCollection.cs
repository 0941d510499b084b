/*
 * Feature collection embedded in an operational layer; Layers starts empty, so it is not null when
 * the JSON omits it.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    internal class FeatureCollection
    {
        public FeatureCollection()
        {
            this.Layers = new List<FeatureCollectionLayer>();
        }

        [JsonProperty]
        internal List<FeatureCollectionLayer> Layers { get; set; }
    }
}
