/*
 * Adds title, owner, snippet and tags to ArcGISEntity as a shared base for richer entities. Tags
 * starts as an empty list, so a missing JSON field leaves it empty rather than null.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    internal class ArcGISExtendedEntity : ArcGISEntity
    {
        #region Constructor
        public ArcGISExtendedEntity()
        {
            Tags = new List<string>();
        }
        #endregion

        #region Properties
        [JsonProperty]
        internal string Title { get; set; }
        [JsonProperty]
        internal string Owner { get; set; }
        [JsonProperty]
        internal string Snippet { get; set; }
        [JsonProperty]
        internal List<string> Tags { get; set; }
        #endregion
    }
}
