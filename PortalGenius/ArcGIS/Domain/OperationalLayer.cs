/*
 * One entry in a web map or scene layer list, nesting child entries in Layers for group layers.
 * The Is... properties classify the entry by exact, case-sensitive comparison of LayerType text,
 * and JsonIgnore keeps them out of the JSON.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    internal class OperationalLayer
    {
        public OperationalLayer()
        {
            // Starts empty, so non-group layers still have a list to walk.
            this.Layers = new List<OperationalLayer>();
        }

        public string ItemId { get; set; }
        public string Title { get; set; }
        public string Url { get; set; }

        public string Type { get; set; }
        public string LayerType { get; set; }

        public FeatureCollection FeatureCollection { get; set; }

        public List<OperationalLayer> Layers { get; set; }

        [JsonIgnore]
        public bool IsGroupLayer
        {
            get
            {
                // Null or empty LayerType gives false instead of an exception.
                if (string.IsNullOrEmpty(LayerType))
                    return false;

                return LayerType.Equals("GroupLayer");
            }
        }

        [JsonIgnore]
        public bool IsSceneLayer
        {
            get
            {
                if (string.IsNullOrEmpty(LayerType))
                    return false;

                return LayerType.Equals("ArcGISSceneServiceLayer");
            }
        }

        [JsonIgnore]
        public bool IsFeatureLayer
        {
            get
            {
                if (LayerType != null && LayerType.Equals("ArcGISFeatureLayer"))
                    return true;

                // With no matching LayerType, a Url to a sublayer still counts:
                // ".../FeatureServer/0" is true, while ".../FeatureServer/" and
                // ".../FeatureServer" are false.
                if (!string.IsNullOrEmpty(Url) && Url.Contains("/FeatureServer/") && !Url.EndsWith("/FeatureServer/"))
                    return true;

                return false;
            }
        }
    }
}
