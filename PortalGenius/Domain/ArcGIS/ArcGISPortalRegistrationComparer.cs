/*
 * Decides when two portal registrations count as the same. ArcGIS Online ones are matched by their
 * REST address and all others by portal and server host, with a hash built from the same fields.
 * Marking it obsolete as an error stops any code from compiling against it.
 */
using System;
using System.Collections.Generic;

namespace gardaNix.PortalGenius.Domain.ArcGIS
{
    [Obsolete("niet meer gebruiken", true)]
    public class ArcGISPortalRegistrationComparer : IEqualityComparer<ArcGISPortalRegistration>
    {
        public bool Equals(ArcGISPortalRegistration x, ArcGISPortalRegistration y)
        {
            // A null on either side, even both, counts as unequal.
            if (x == null || y == null)
            {
                return false;
            }
            if (x.ArcGISPortalType == ArcGISPortalType.ArcGISOnline)
            {
                return x.ArcGISPortalType == y.ArcGISPortalType && x.PortalUri == y.PortalUri;
            }
            return x.ArcGISPortalType == y.ArcGISPortalType
                && x.PortalUrl == y.PortalUrl && x.ArcGISServerUrl == y.ArcGISServerUrl;
        }

        public int GetHashCode(ArcGISPortalRegistration obj)
        {
            if (obj.ArcGISPortalType == ArcGISPortalType.ArcGISOnline)
            {
                return obj.ArcGISPortalType.GetHashCode() + obj.PortalUri.GetHashCode();
            }
            return obj.ArcGISPortalType.GetHashCode()
                + obj.PortalUrl.GetHashCode() + obj.ArcGISServerUrl.GetHashCode();
        }
    }
}
