/*
 * Carries an access token string alongside an error message string.
 */
namespace gardaNix.PortalGenius.ArcGIS
{
    public class ArcGISToken
    {
        public string AccessToken { get; set; }
        public string ErrorMessage { get; set; }
    }
}
