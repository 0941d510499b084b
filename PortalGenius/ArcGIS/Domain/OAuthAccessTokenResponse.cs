/*
 * Token reply: access_token is snake_case and needs its explicit name, while UserName maps by the
 * matching key name.
 */
using Newtonsoft.Json;

namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    internal class OAuthAccessTokenResponse
    {
        [JsonProperty("access_token")]
        internal string AccessToken { get; set; }

        [JsonProperty]
        internal string UserName { get; set; }
    }
}
