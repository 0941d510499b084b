/*
 * Contract for listing, loading, adding, updating, editing and deleting stored projects, where
 * LoadProject fetches a single project by its id.
 */
using System.Collections.Generic;
using gardaNix.PortalGenius.Database.Domain;

namespace gardaNix.PortalGenius.DataServices
{
    public interface IProjectService
    {
        IEnumerable<DatabaseProject> Projects { get; }
        void AddProject(DatabaseProject project);
        void UpdateProject(DatabaseProject project);
        void DeleteProject(DatabaseProject project);

        DatabaseProject LoadProject(int projectId);

        void EditProject(DatabaseProject projectToEdit);
    }
}
