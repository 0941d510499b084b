/*
 * Holds one message text with its NotificationType; PortalGeniusProject keeps a list of these.
 */
namespace gardaNix.PortalGenius.Domain
{
    public class Notification
    {
        public NotificationType Type { get; set; }
        public string Message { get; set; }
    }
}
