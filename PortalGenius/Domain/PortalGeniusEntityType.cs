/*
 * Portal entity kinds: item, user or group, with zero as Unknown.
 */
namespace gardaNix.PortalGenius.Domain
{
    public enum PortalGeniusEntityType
    {
        Unknown = 0,
        Item,
        User,
        Group
    }
}
