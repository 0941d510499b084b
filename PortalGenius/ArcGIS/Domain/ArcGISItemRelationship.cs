/*
 * Links an item to the ids of related items through a relationship type, which StringEnumConverter
 * reads by name. RelatedItems starts empty.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    public class ArcGISItemRelationship
    {
        public ArcGISItemRelationship()
        {
            RelatedItems = new List<string>();
        }

        [JsonConverter(typeof(StringEnumConverter))]
        public ArcGISRelationshipType Type { get; set; }
        public string Data { get; set; }
        public List<string> RelatedItems { get; set; }
    }
}
