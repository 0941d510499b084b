/*
 * Reply that can carry an error message text.
 */
namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    internal interface IErrorResult
    {
        string ErrorMessage { get; set; }
    }
}
