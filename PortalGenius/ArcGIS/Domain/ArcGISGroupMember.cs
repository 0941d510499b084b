/*
 * A group member as read from JSON. StringEnumConverter parses MemberType from its name, and
 * Joined is kept as the raw string.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    internal class ArcGISGroupMember
    {
        [JsonProperty]
        internal string Username { get; set; }
        [JsonProperty]
        internal string Fullname { get; set; }
        [JsonProperty]
        internal string Thumbnail { get; set; }
        [JsonProperty]
        internal string Joined { get; set; }

        [JsonProperty]
        [JsonConverter(typeof(StringEnumConverter))]
        internal ArcGISGroupMemberType MemberType { get; set; }
    }
}
