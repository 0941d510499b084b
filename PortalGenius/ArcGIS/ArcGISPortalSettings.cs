/*
 * Holds the connection settings for a portal: its address, type and version, whether access is
 * anonymous, and any tokens.
 */
using gardaNix.PortalGenius.Domain.ArcGIS;

namespace gardaNix.PortalGenius.ArcGIS;

public class ArcGISPortalSettings
{
    public bool Anonymous { get; set; }

    public Uri PortalUri { get; set; }

    public string RefreshToken { get; set; }

    public string AccessToken { get; set; }

    public ArcGISPortalType PortalType { get; set; }

    public string PortalVersion { get; set; }

    /// <summary>
    /// Builds one line each for the URL, type, version and anonymous flag; both tokens are left out
    /// of this text.
    /// </summary>
    public override string ToString()
    {
        var infoMsg = new System.Text.StringBuilder();
        infoMsg.AppendLine($"portal url: {PortalUri}");
        infoMsg.AppendLine($"portal type: {PortalType}");
        infoMsg.AppendLine($"portal version: {PortalVersion}");
        infoMsg.AppendLine($"anonymous: {Anonymous}");

        return infoMsg.ToString();
    }
}
