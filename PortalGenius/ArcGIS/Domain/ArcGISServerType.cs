/*
 * Server types a portal can report; Unknown is the zero default value.
 */
namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    public enum ArcGISServerType
    {
        Unknown,
        ArcGIS,
        ARCGIS_NOTEBOOK_SERVER,
        ARCGIS_MISSION_SERVER
    }
}
