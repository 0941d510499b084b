/*
 * Compares portals by type and URL for collections and LINQ calls that take an IEqualityComparer.
 */
using System.Collections.Generic;
using gardaNix.PortalGenius.Domain.ArcGIS;

namespace gardaNix.PortalGenius.Database.Domain
{
    public class DatabasePortalComparer : IEqualityComparer<PortalGeniusPortal>
    {
        public bool Equals(PortalGeniusPortal x, PortalGeniusPortal y)
        {
            // Any null gives false, even when both are null.
            if (x == null || y == null)
            {
                return false;
            }

            // Server portals compare URLs with x.PortalUrl.Equals, which needs a non-null URL on
            // x; other types use the == operator.
            if (x.ArcGISPortalType == ArcGISPortalType.Server)
            {
                return x.ArcGISPortalType == y.ArcGISPortalType &&
                       x.PortalUrl.Equals(y.PortalUrl);
            }
            else
            {
                return x.ArcGISPortalType == y.ArcGISPortalType &&
                       x.PortalUrl == y.PortalUrl;
            }
        }

        public int GetHashCode(PortalGeniusPortal obj)
        {
            return obj.ArcGISPortalType.GetHashCode() + obj.PortalUrl.GetHashCode();
        }
    }
}
