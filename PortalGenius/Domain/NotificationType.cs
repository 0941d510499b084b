/*
 * Kind of a notification; Unknown comes first, as zero.
 */
namespace gardaNix.PortalGenius.Domain
{
    public enum NotificationType
    {
        Unknown,
        Information,
        Warning,
        Error,
        MissingInformation
    }
}
