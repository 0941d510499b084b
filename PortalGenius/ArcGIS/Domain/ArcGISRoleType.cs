/*
 * Portal user roles, spelled as lower-case role names; Unknown is the zero default.
 */
namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    public enum ArcGISRoleType
    {
        Unknown,
        org_user,
        org_admin,
        org_publisher
    }
}
