/*
 * One page of roles built on PagingResult. The Roles list starts empty.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    internal class ArcGISRoleInformation : PagingResult
    {
        public ArcGISRoleInformation()
        {
            Roles = new List<ArcGISRole>();
        }
        [JsonProperty]
        internal List<ArcGISRole> Roles { get; set; }
    }
}
