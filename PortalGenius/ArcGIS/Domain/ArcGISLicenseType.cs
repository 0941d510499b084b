/*
 * Holds a license type name bound from JSON.
 */
using Newtonsoft.Json;

namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    internal class ArcGISLicenseType
    {
        [JsonProperty]
        public string Name { get; set; }
    }
}
