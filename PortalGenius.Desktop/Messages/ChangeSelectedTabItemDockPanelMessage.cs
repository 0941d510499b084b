/*
 * Holds a settable int NewTabIndex, which stays zero unless assigned and is never range-checked.
 */
namespace gardaNix.PortalGenius.Desktop.Messages;
public class ChangeSelectedTabItemDockPanelMessage {
    public int NewTabIndex { get; set; }
}
