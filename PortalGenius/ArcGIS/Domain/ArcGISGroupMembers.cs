/*
 * One page of group members on top of PagingResult. Users starts as an empty list until JSON fills
 * it.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    internal class ArcGISGroupMembers : PagingResult
    {
        public ArcGISGroupMembers()
        {
            Users = new List<ArcGISGroupMember>();
        }
        [JsonProperty]
        internal IEnumerable<ArcGISGroupMember> Users { get; set; }
    }
}
