/*
 * One page of group content: the PagingResult base plus the items on that page, in a list that
 * starts empty.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    internal class ArcGISGroupContent : PagingResult
    {
        public ArcGISGroupContent()
        {
            Items = new List<ArcGISItem>();
        }

        [JsonProperty]
        internal List<ArcGISItem> Items { get; set; }
    }
}
