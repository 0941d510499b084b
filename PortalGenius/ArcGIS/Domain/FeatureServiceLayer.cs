/*
 * Feature service layer whose capabilities come as one string, which GetCapabilities returns
 * unchanged.
 */
namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    internal class FeatureServiceLayer : Layer
    {
        public string Capabilities { get; set; }

        public override string GetCapabilities()
        {
            return Capabilities;
        }
    }
}
