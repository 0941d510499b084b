/*
 * Immutable messenger payload that PortalLoginViewModel sends whenever its portal is set, carrying
 * the newly selected portal.
 */
using gardaNix.PortalGenius.Database.Domain;

namespace gardaNix.PortalGenius.Desktop.Controls.Authentication.Messages;

internal class PortalInformationMessage
{
    public PortalInformationMessage(PortalGeniusPortal portalGeniusPortal)
    {
        PortalGeniusPortal = portalGeniusPortal;
    }

    public PortalGeniusPortal PortalGeniusPortal { get; }
}
