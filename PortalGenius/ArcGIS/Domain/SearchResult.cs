/*
 * One page of search results of type T, with paging and error fields from PagingResult; Results
 * starts empty.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    internal class SearchResult<T> : PagingResult
    {
        public SearchResult()
        {
            Results = new List<T>();
        }

        [JsonProperty]
        internal List<T> Results { get; set; }
    }
}
