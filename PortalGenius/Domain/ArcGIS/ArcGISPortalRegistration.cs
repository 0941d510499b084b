using System;
using System.Collections.Generic;

namespace gardaNix.PortalGenius.Domain.ArcGIS
{
    /// <summary>
    /// Definieert zowel een AGOL als een AGEL site
    /// </summary>
    [Obsolete("vervangen door DbArcGISPortalRegistration")]
    public class ArcGISPortalRegistration
    {
        /// <summary>
        /// naam van de ArcGIS Online organisatie of portal.example
        /// </summary>
        public string PortalUrl { get; set; }
        /// <summary>
        /// server.example
        /// </summary>
        public string ArcGISServerUrl { get; set; }
        public string Description { get; set; }
        public ArcGISPortalType ArcGISPortalType { get; set; }

        /// <summary>
        /// Echte server naam "portal": dan is de ArcGIS REST Api standaard bereikbaar als https://portal.example/portal/sharing/rest
        /// </summary>
        public string PortalWebAdaptor { get; set; }
        /// <summary>
        /// Echte server naam "server": dan is de ArcGIS REST Api standaard bereikbaar als https://server.example/server/rest
        /// </summary>
        public string ArcGISServerWebAdaptor { get; set; }
        public ICollection<PortalGeniusProject> PortalGeniusProjects { get; set; }

        /// <summary>
        /// In het pg systeem wordt gecommuniceerd met esri portals. Hiervoor wordt de REST Api gebruikt en dus deze Url
        /// </summary>
        public Uri PortalUri
        {
            get
            {
                switch (ArcGISPortalType)
                {
                    case ArcGISPortalType.ArcGISOnline:
                        return new Uri("https://" + PortalUrl + ".maps.arcgis.com/sharing/rest");
                    case ArcGISPortalType.ArcGISEnterprise:
                        return new Uri($"https://{PortalUrl}/{PortalWebAdaptor}/sharing/rest");
                }
                return null;
            }
        }
        /// <summary>
        /// ArcGIS Server staat garant voor hosting en veiligheid van applicaties en data.
        /// </summary>
        public Uri ArcGISServerUri
        {
            get
            {
                switch (ArcGISPortalType)
                {
                    case ArcGISPortalType.ArcGISOnline:
                        return null;
                    case ArcGISPortalType.ArcGISEnterprise:
                        return new Uri($"https://{ArcGISServerUrl}/{ArcGISServerWebAdaptor}/rest/services");
                }
                return null;
            }
        }
    }
}
