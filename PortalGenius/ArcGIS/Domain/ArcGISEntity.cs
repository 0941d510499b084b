/*
 * Base for portal entities read from JSON: access level, creation and modification stamps, id,
 * description, thumbnail and a list of errors. These internal properties are bound only because
 * each one carries [JsonProperty].
 */
using System.Collections.Generic;
using Esri.ArcGISRuntime.Portal;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    internal class ArcGISEntity
    {
        #region Constructor
        public ArcGISEntity()
        {
            // Errors starts empty rather than null.
            Errors = new List<ArcGISEntityError>();
        }
        #endregion

        #region Properties
        /// <summary>
        /// StringEnumConverter reads and writes Access as the enum member name instead of its
        /// number.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        [JsonProperty]
        internal PortalAccess Access { get; set; }
        [JsonProperty]
        internal long Created { get; set; }
        [JsonProperty]
        internal long Modified { get; set; }
        [JsonProperty]
        internal string Id { get; set; }
        [JsonProperty]
        internal string Description { get; set; }
        [JsonProperty]
        internal string Thumbnail { get; set; }
        [JsonProperty]
        internal List<ArcGISEntityError> Errors { get; set; }
        #endregion
    }
}
