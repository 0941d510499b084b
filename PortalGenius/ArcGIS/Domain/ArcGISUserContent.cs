/*
 * One page of user content on PagingResult, carrying the user's folders in a list that starts
 * empty.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    internal class ArcGISUserContent : PagingResult
    {
        public ArcGISUserContent()
        {
            Folders = new List<ArcGISFolder>();
        }
        [JsonProperty]
        internal List<ArcGISFolder> Folders { get; set; }
    }
}
