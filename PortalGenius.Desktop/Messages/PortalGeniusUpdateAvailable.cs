/*
 * Empty marker message; when it arrives, MainWindowViewModel sets PortalGeniusUpdateAvailable to
 * true.
 */
namespace gardaNix.PortalGenius.Desktop.Messages;

internal class PortalGeniusUpdateAvailable
{
}
