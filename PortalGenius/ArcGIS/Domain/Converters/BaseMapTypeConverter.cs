/*
 * Reads a JSON string into a BaseMapType; text that matches no member is logged as a warning and
 * yields Unknown instead of an error.
 */
using System;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Reflection;

namespace gardaNix.PortalGenius.ArcGIS.Domain.Converters
{
    public class BaseMapTypeConverter : StringEnumConverter
    {
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Unlike the layer-type converter, the text is matched as it stands, with spaces kept.
            if (EnumHelper.TryParseTextToEnumValue(reader.Value.ToString(), out BaseMapType type))
                return type;

            ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
            log.Warn("basemap type unknown: '" + reader.Value.ToString() + "'");

            return BaseMapType.Unknown;
        }
    }
}
