/*
 * Holds a settable GridType in a property named List, left at its default until assigned.
 */
using gardaNix.PortalGenius.Desktop.Domain;
namespace gardaNix.PortalGenius.Desktop.Messages;
public class RemoveAllFiltersMessage {
    public GridType List { get; set; }
}
