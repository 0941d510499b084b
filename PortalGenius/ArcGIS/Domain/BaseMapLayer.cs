/*
 * A single base map layer from JSON, with Type and LayerType decoded by their own converters.
 * ToString prints every field except StyleUrl as a labelled block.
 */
using System.Text;
using Newtonsoft.Json;
using gardaNix.PortalGenius.ArcGIS.Domain.Converters;

namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    internal class BaseMapLayer
    {
        #region Constructor
        public BaseMapLayer()
        {
        }
        #endregion
        #region Properties
        public string Url { get; set; }
        public string StyleUrl { get; set; }
        public string Title { get; set; }
        [JsonConverter(typeof(BaseMapTypeConverter))]
        public BaseMapType Type { get; set; }
        [JsonConverter(typeof(BaseMapLayerTypeConverter))]
        public BaseMapLayerType LayerType { get; set; }
        public string ItemId { get; set; }
        /// <summary>
        /// Not bound from JSON. Code must assign it to tie the layer to the entity it belongs to.
        /// </summary>
        [JsonIgnore]
        public string ParentEntityId { get; set; }
        #endregion

        #region Overrides
        public override string ToString()
        {
            StringBuilder result = new StringBuilder();

            result.AppendLine("----- base map layer -----");
            result.AppendLine($"url: {Url}");
            result.AppendLine($"title: {Title}");
            result.AppendLine($"type: {Type}");
            result.AppendLine($"layertype: {LayerType}");
            result.AppendLine($"itemid: {ItemId}");
            result.AppendLine($"parent itemid: {ParentEntityId}");

            // Trim removes the line break after the last line, so the block ends at the parent
            // itemid line.
            return result.ToString().Trim();
        }
        #endregion
    }
}
