/*
 * Whether an item has relationships; zero means it does not apply.
 */
namespace gardaNix.PortalGenius.Domain
{
    public enum PortalGeniusItemRelationshipState
    {
        NotApplicable = 0,
        NoRelationships = 1,
        HasRelationships = 2
    }
}
