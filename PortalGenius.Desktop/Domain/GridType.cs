namespace gardaNix.PortalGenius.Desktop.Domain;

/// <summary>
/// The grids of the desktop program, each once. None means no grid is selected.
/// </summary>
public enum GridType
{
    None,
    Items,
    Users,
    Groups,
    ServiceInformation
}
