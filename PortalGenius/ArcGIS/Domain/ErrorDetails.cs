/*
 * Error body from a portal reply; JsonProperty lets Newtonsoft fill these internal properties
 * despite their access level.
 */
using Newtonsoft.Json;

namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    internal class ErrorDetails
    {
        [JsonProperty]
        internal int Code { get; set; }

        /// <summary>
        /// This key is snake_case, so it needs an explicit name.
        /// </summary>
        [JsonProperty("error_description")]
        internal string ErrorDescription { get; set; }

        [JsonProperty]
        internal string Message { get; set; }
        
        [JsonProperty]
        internal string Error { get; set; }
        
        [JsonProperty]
        internal string MessageCode { get; set; }
    }
}
