/*
 * Holds a settable GridType, which stays at its default value unless assigned.
 */
using gardaNix.PortalGenius.Desktop.Domain;
namespace gardaNix.PortalGenius.Desktop.Messages;
public class SelectedGridChangedMessage {
    public GridType GridType { get; set; }
}
