/*
 * A user's folder in the portal, known by id and title.
 */
namespace gardaNix.PortalGenius.Domain
{
    public class PortalGeniusUserFolder
    {
        public string Id { get; set; }
        public string Title { get; set; }
    }
}
