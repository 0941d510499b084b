/*
 * Maps an ArcGIS group member role to the portal membership type; admins become managers.
 */
using gardaNix.PortalGenius.ArcGIS.Domain;
using gardaNix.PortalGenius.Domain;

namespace gardaNix.PortalGenius.ArcGIS.Conversion
{
    internal class GroupMembershipConverter
    {
        public static PortalGeniusGroupMembershipType ConvertArcGISGroupMembershipType(ArcGISGroupMemberType memberType)
        {
            switch (memberType)
            {
                case ArcGISGroupMemberType.Owner:
                    return PortalGeniusGroupMembershipType.Owner;
                case ArcGISGroupMemberType.Admin:
                    return PortalGeniusGroupMembershipType.Manager;
                case ArcGISGroupMemberType.Member:
                    return PortalGeniusGroupMembershipType.Member;
                default:
                    // Any value outside the three listed roles, such as an undefined numeric value
                    // cast to the enum, falls back to Owner.
                    return PortalGeniusGroupMembershipType.Owner;
            }

        }
     
    }
}
