/*
 * Base for paged portal replies with an error message; NextStart is 1 unless the reply gives
 * another value.
 */
using Newtonsoft.Json;

namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    internal class PagingResult : IPagingResult, IErrorResult
    {
        public PagingResult()
        {
            NextStart = 1;
        }

        [JsonProperty]
        public int NextStart { get; set; }

        [JsonProperty]
        public string ErrorMessage { get; set; }
    }
}
