/*
 * Request to register or deregister a portal URL for a user.
 */
namespace gardaNix.PortalGenius.Licensing;

public class PortalRegistration
{
    public string Url { get; set; }

    public string UserId { get; set; }

    public PortalRegistrationAction Action { get; set; }
}
