/*
 * Holds a PortalGeniusProject in a settable property, which stays null until assigned.
 */
using gardaNix.PortalGenius.Domain;
namespace gardaNix.PortalGenius.Desktop.Messages;
public class ProjectLoadedMessage {
    public PortalGeniusProject Project { get; set; }
}
