/*
 * Kinds of ArcGIS JSON object; zero, the default, is Unknown.
 */
namespace gardaNix.PortalGenius.Domain.ArcGIS.Database
{
    public enum ArcGISJSONObjectType
    {
        Unknown = 0,
        Item,
        User,
        Group
    }
}
