using System.Net;
using PortalGenius.StandIns;

// The container (Mvx.IoCProvider) and the certificate callback are process-wide, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace gardaNix.PortalGenius.Tests;

/// <summary>
/// One stand-in portal server (127.0.0.1:443) for every test that needs it, started from tests/data/portal; the process
/// trusts its certificate alone.
/// </summary>
public sealed class PortalServer : IDisposable
{
    public PortalServer()
    {
        Server = PortalStandIn.Start(Path.Combine(AppContext.BaseDirectory, "data", "portal"));
        ServicePointManager.ServerCertificateValidationCallback = Server.ValidateCertificate;
    }

    public PortalStandIn Server { get; }

    public void Dispose() => Server.Dispose();
}

[CollectionDefinition(Name)]
public class PortalServerCollection : ICollectionFixture<PortalServer>
{
    public const string Name = "portal server";
}
