/*
 * Reads a JSON string into an ElevationLayerType for ElevationLayer.LayerType; spaces are stripped
 * before matching, and unmatched text is logged as a warning and yields Unknown.
 */
using System;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Reflection;

namespace gardaNix.PortalGenius.ArcGIS.Domain.Converters
{
    public class ElevationLayerTypeConverter : StringEnumConverter
    {
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (EnumHelper.TryParseTextToEnumValue(reader.Value.ToString().Replace(" ",string.Empty), out ElevationLayerType type))
                return type;

            ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
            log.Warn($"elevation layer type unknown: '{reader.Value}'");

            return ElevationLayerType.Unknown;
        }
    }
}
