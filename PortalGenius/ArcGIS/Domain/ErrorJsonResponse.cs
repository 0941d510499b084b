/*
 * Outer object of a JSON error reply, holding the details under its error key.
 */
using Newtonsoft.Json;

namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    internal class ErrorJsonResponse
    {
        [JsonProperty]
        internal ErrorDetails Error { get; set; }
    }
}
