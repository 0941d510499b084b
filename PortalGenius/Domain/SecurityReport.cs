/*
 * Pairs a url with an explanation serialized by name; any use of it fails to compile.
 */
using System;
using Newtonsoft.Json;

namespace gardaNix.PortalGenius.Domain
{
    [Obsolete("24-05-2021 deze analyse is vervallen", true)]
    public class SecurityReport
    {
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public SecurityExplanation Explanation { get; set; }
        public Uri Url { get; set; }
    }
}
