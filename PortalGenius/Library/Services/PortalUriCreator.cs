/*
 * Builds the sharing REST endpoint of a portal from its type, host or organisation name, and web
 * adaptor.
 */
using System;
using gardaNix.PortalGenius.Domain.ArcGIS;

namespace gardaNix.PortalGenius.Library.Services
{
    public class PortalUriCreator
    {
        public static Uri CreatePortalUri(ArcGISPortalType portalType, string portalUrl, string portalWebAdaptor)
        {
            switch (portalType)
            {
                case ArcGISPortalType.ArcGISOnline:
                    // For ArcGIS Online the given text becomes the organisation subdomain of
                    // maps.arcgis.com, and the web adaptor is ignored.
                    return new Uri($@"https://{portalUrl}.maps.arcgis.com/sharing/rest");
                case ArcGISPortalType.ArcGISEnterprise:
                    return new Uri($@"https://{portalUrl}/{portalWebAdaptor}/sharing/rest");
                default:
                    // Other portal types get a fixed fallback address instead of an exception.
                    return new Uri("https://www.product-site.example");
            }

        }
    }
}
