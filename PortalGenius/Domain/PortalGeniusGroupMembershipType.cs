/*
 * Role in a group, numbered explicitly from Member 1 to Owner 3.
 */
namespace gardaNix.PortalGenius.Domain
{
    public enum PortalGeniusGroupMembershipType
    {
        Unknown = 0,
        Member = 1,
        Manager = 2,
        Owner = 3
    }
}
