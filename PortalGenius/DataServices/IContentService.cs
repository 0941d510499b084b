/*
 * Contract for loading a project's portal content and saving it back.
 */
using gardaNix.PortalGenius.Database.Domain;

namespace gardaNix.PortalGenius.DataServices
{
    public interface IContentService
    {
        DatabaseProjectContent LoadGeniusPortalContent(DatabaseProject project);
        void SaveGeniusPortalContent(DatabaseProjectContent content);
    }
}
