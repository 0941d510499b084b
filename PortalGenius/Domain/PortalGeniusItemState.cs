/*
 * Item states Ok, Warning and Error, with Unknown first as zero.
 */
namespace gardaNix.PortalGenius.Domain
{
    public enum PortalGeniusItemState
    {
        Unknown,
        Ok,
        Warning,
        Error
    }
}
