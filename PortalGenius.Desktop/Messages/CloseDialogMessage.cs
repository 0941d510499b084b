/*
 * Holds a GridType fixed at construction; the private setter blocks outside changes.
 */
using gardaNix.PortalGenius.Desktop.Domain;
namespace gardaNix.PortalGenius.Desktop.Messages;
public class CloseDialogMessage {
    public GridType Grid { get; private set; }
    public CloseDialogMessage(GridType grid) {
        Grid = grid;
    }
}
