/*
 * Describes one server read from JSON and turns its ServerType, ServerRole and ServerFunction
 * strings into enums. Each Get method asks EnumHelper to parse the stored string and returns the
 * enum's Unknown member when parsing fails or throws. Every path returns a value, so callers never
 * see an exception from these methods.
 */
using System;
using Newtonsoft.Json;

namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    public class ArcGISServerInformation
    {
        /// <summary>
        /// On this public class the internal properties are bound only through [JsonProperty].
        /// AdminUrl is read as a Uri, while Url stays a string.
        /// </summary>
        [JsonProperty]
        internal string Id { get; set; }
        [JsonProperty]
        internal string Name { get; set; }
        [JsonProperty]
        internal string Url { get; set; }
        [JsonProperty]
        internal bool IsHosted { get; set; }
        [JsonProperty]
        internal Uri AdminUrl { get; set; }
        [JsonProperty]
        internal string ServerType { get; set; }
        [JsonProperty]
        internal string ServerRole { get; set; }
        [JsonProperty]
        internal string ServerFunction { get; set; }

        internal ArcGISServerType GetServerType()
        {
            try
            {
                // A false result and a thrown exception both give Unknown, because the bare catch
                // swallows any exception. The two methods below follow the same pattern.
                if (EnumHelper.TryParseTextToEnumValue(ServerType, out ArcGISServerType result))
                    return result ;
                return ArcGISServerType.Unknown;
            }
            catch
            {
                return ArcGISServerType.Unknown;
            }
        }

        internal ArcGISServerRole GetServerRole()
        {
            try
            {
                if (EnumHelper.TryParseTextToEnumValue(ServerRole, out ArcGISServerRole result))
                    return result;
                return ArcGISServerRole.Unknown;
            }
            catch
            {
                return ArcGISServerRole.Unknown;
            }
        }

        internal ArcGISServerFunction GetServerFunction()
        {
            try
            {
                if (EnumHelper.TryParseTextToEnumValue(ServerFunction, out ArcGISServerFunction result))
                    return result;
                return ArcGISServerFunction.Unknown;
            }
            catch
            {
                return ArcGISServerFunction.Unknown;
            }
        }
    }
}
