/*
 * Carries no data; it has no members, so only its type distinguishes it.
 */
namespace gardaNix.PortalGenius.Desktop.Messages;
public class ProjectDeletedMessage {
}
