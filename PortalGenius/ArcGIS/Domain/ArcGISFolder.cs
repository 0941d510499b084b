/*
 * A portal folder: the shared entity fields plus a Title bound from JSON.
 */
using Newtonsoft.Json;

namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    internal class ArcGISFolder : ArcGISEntity
    {
        #region Properties
        [JsonProperty]
        internal string Title { get; set; }
        #endregion
    }
}
