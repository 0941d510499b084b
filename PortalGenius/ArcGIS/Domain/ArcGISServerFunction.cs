/*
 * Functions a server can hold within the portal, such as GIS or notebook server; Unknown is the
 * zero default.
 */
namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    public enum ArcGISServerFunction
    {
        Unknown,
        RasterAnalytics,
        GeoAnalytics,
        GeoEvent,
        GISServer,
        ImageHosting,
        NotebookServer,
        MissionServer,
        WorkflowManager
    }
}
