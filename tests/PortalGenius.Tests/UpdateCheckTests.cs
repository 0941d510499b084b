/*
 * Checks VersioningService.NewerVersionAvailable two ways: against the administration portal on
 * the shared server, and through IAdministrationPortal with a fixed reply. Only a release above
 * the running version counts; an equal, older or unreadable reply gives false.
 */
using gardaNix.PortalGenius.Library;
using gardaNix.PortalGenius.Versioning;

namespace gardaNix.PortalGenius.Tests;

[Collection(PortalServerCollection.Name)]
public class UpdateCheckTests
{
    /// <summary>
    /// Taking the fixture places this class in the portal server collection, so the server is
    /// running first; nothing from it is stored.
    /// </summary>
    public UpdateCheckTests(PortalServer server)
    {
    }

    [Fact]
    public void Administration_portal_reports_a_newer_release()
    {
        using var store = new LocalStore();
        var service = new VersioningService(new ixlaNiaAdministrationPortal());

        // releases.json: Desktop 2.5.1 is the latest release, above the library's 1.0.0.0; the stand-in answers an error object for Unknown.
        Assert.True(service.NewerVersionAvailable(PortalGeniusComponent.Desktop));
        // An error object in the answer gives false rather than an exception.
        Assert.False(service.NewerVersionAvailable(PortalGeniusComponent.Unknown));
    }
}

public class UpdateCheckReplyTests
{
    [Theory]
    [InlineData("""{ "component": "Desktop", "versionNumber": { "major": 1, "minor": 0, "build": 0 }, "preRelease": false, "releaseDate": "2022-03-01T00:00:00Z" }""")]
    [InlineData("""{ "component": "Desktop", "versionNumber": { "major": 0, "minor": 9, "build": 9 }, "preRelease": false, "releaseDate": "2021-03-01T00:00:00Z" }""")]
    [InlineData("<html>Service unavailable</html>")]
    public void Equal_older_or_unreadable_release_is_no_update(string reply)
    {
        // Reply returns the given text whatever url is asked for, so each case sees exactly one
        // reply.
        Assert.False(new VersioningService(new Reply(reply)).NewerVersionAvailable(PortalGeniusComponent.Desktop));
    }

    /// <summary>
    /// The primary-constructor parameter is captured, and GetJsonData returns it unchanged.
    /// </summary>
    private sealed class Reply(string json) : IAdministrationPortal
    {
        public string GetJsonData(string url) => json;
    }
}
