/*
 * Requested registration operation; Unknown is the default zero value.
 */
namespace gardaNix.PortalGenius.Licensing;

public enum PortalRegistrationAction
{
    Unknown,

    Register,

    Deregister
}
