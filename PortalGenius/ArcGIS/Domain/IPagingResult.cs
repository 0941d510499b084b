/*
 * Reply that tells where the next page of results starts.
 */
namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    internal interface IPagingResult
    {
        int NextStart { get; set; }
    }
}
