/*
 * Id and name shared by service layers and tables.
 */
namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    internal interface IArcGISServiceItem
    {
        int Id { get; set; }
        string Name { get; set; }
    }
}
