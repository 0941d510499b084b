/*
 * Related items of a portal item with their total; RelatedItems starts empty.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    public class Relationships
    {
        public Relationships()
        {
            RelatedItems = new List<RelatedItem>();
        }

        public int Total { get; set; }
        public List<RelatedItem> RelatedItems { get; set; }
    }

    public class RelatedItem
    {
        /// <summary>
        /// The item id is read from the JSON "id" key.
        /// </summary>
        [JsonProperty("id")]
        public string ItemId { get; set; }
    }
}
