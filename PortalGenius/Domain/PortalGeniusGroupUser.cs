/*
 * Pairs a user with the kind of membership that user has in a group.
 */
namespace gardaNix.PortalGenius.Domain
{
    public class PortalGeniusGroupUser
    {
        public PortalGeniusUser User { get; set; }

        public PortalGeniusGroupMembershipType TypeOfMembership { get; set; }
    }
}
