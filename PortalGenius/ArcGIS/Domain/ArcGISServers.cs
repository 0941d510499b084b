/*
 * Wraps the list of server descriptions from JSON. The list starts empty.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    internal class ArcGISServers
    {
        public ArcGISServers()
        {
            Servers = new List<ArcGISServerInformation>();
        }

        [JsonProperty]
        internal List<ArcGISServerInformation> Servers { get; set; }
    }
}
