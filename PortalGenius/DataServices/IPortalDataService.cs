/*
 * Contract for storing, loading and deleting a project's raw ArcGIS JSON objects, all keyed by
 * project id.
 */
using System.Collections.Generic;
using gardaNix.PortalGenius.ArcGIS.Domain;

namespace gardaNix.PortalGenius.DataServices {
    public interface IPortalDataService
    {
        void DeleteProject(int projectId);
        List<ArcGISJSONObject> LoadProject(int projectId);
        void AddProject(int projectId, List<ArcGISJSONObject> arcgisObjects);
    }
}
