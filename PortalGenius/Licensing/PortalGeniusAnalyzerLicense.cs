/*
 * Analyzer part of a license: availability status and allowed portal count.
 */
using System.Text.Json.Serialization;

namespace gardaNix.PortalGenius.Licensing;

public class PortalGeniusAnalyzerLicense
{
    [JsonIgnore]
    public LicenseStatus Status { get; set; }
    public int NumberOfAllowedPortals { get; set; }
}
