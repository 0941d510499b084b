/*
 * Maps the JSON "token" field onto the internal AccessToken property.
 */
using Newtonsoft.Json;

namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    internal class AccessTokenResponse
    {
        [JsonProperty("token")]
        internal string AccessToken { get; set; }
    }
}
