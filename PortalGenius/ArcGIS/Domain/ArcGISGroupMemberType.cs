/*
 * Kinds of membership a user can hold in a portal group; Unknown is the zero default.
 */
namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    public enum ArcGISGroupMemberType
    {
        Unknown,
        Member,
        Admin,
        Owner
    }
}
