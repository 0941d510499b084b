/*
 * One elevation layer of a web scene's ground, read from JSON. Its type string goes through
 * ElevationLayerTypeConverter, so unknown types become Unknown rather than failing
 * deserialization; ToString gives a multi-line text for logging.
 */
using System;
using System.Text;
using Newtonsoft.Json;
using gardaNix.PortalGenius.ArcGIS.Domain.Converters;

namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    internal class ElevationLayer
    {
        public string Url { get; set; }
        public string Title { get; set; }

        [JsonConverter(typeof(ElevationLayerTypeConverter))]
        public ElevationLayerType LayerType { get; set; }

        public string ItemId { get; set; }

        /// <summary>
        /// JsonIgnore keeps this out of deserialization, so it stays null until assigned
        /// afterwards.
        /// </summary>
        [JsonIgnore]
        public string ParentEntityId { get; set; }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine("----- elevation layer  -----");
            sb.AppendLine($"url: {Url}");
            sb.AppendLine($"title: {Title}");
            sb.AppendLine($"type: {LayerType}");
            sb.AppendLine($"layertype: {LayerType}");
            sb.AppendLine($"itemid: {ItemId}");
            sb.AppendLine($"parent itemid: {ParentEntityId}");
            // Trim drops the last line break from the final AppendLine.
            return sb.ToString().Trim();
        }
    }
}
