/*
 * Roles a server takes toward the portal, spelled in upper case; Unknown is the zero default.
 */
namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    public enum ArcGISServerRole
    {
        Unknown,
        STANDALONE_SERVER,
        FEDERATED_SERVER,
        FEDERATED_SERVER_WITH_RESTRICTED_PUBLISHING,
        HOSTING_SERVER
    }
}
