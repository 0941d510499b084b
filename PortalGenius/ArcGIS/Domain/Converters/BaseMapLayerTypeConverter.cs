/*
 * Reads a JSON string into a BaseMapLayerType without ever failing on an unknown value: matched
 * text gives its member, anything else is logged as a warning and becomes Unknown. Writing is left
 * to the base StringEnumConverter.
 */
using System;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Reflection;

namespace gardaNix.PortalGenius.ArcGIS.Domain.Converters
{
    public class BaseMapLayerTypeConverter : StringEnumConverter
    {
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Spaces are stripped before matching, so "Vector Tile Layer" is matched as
            // "VectorTileLayer".
            if (EnumHelper.TryParseTextToEnumValue(reader.Value.ToString().Replace(" ",string.Empty), out BaseMapLayerType type))
                return type;

            ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
            log.Warn($"basemap layer type unknown: '{reader.Value}'");

            return BaseMapLayerType.Unknown;
        }
    }
}
