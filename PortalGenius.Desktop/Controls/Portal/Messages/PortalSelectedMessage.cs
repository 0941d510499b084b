using System.Diagnostics.CodeAnalysis;
using log4net;
using gardaNix.PortalGenius.Database.Domain;

namespace gardaNix.PortalGenius.Desktop.Controls.Portal.Messages;

/// <summary>
/// Sent by the portal selector on each change; Registration is filled in whenever the URL is, even
/// when Valid is false, and is null for an empty URL.
/// </summary>
[ExcludeFromCodeCoverage]
class PortalSelectedMessage
{
    public PortalGeniusPortal Registration { get; set; }
    public bool Valid { get; set; }
}
