/*
 * Checks licence storage through LocalLicenseService in a temporary folder, and the status a
 * PortalGeniusLicense sets from its type and its expiry date.
 */
using gardaNix.PortalGenius.Licensing;

namespace gardaNix.PortalGenius.Tests;

public class LicensingTests
{
    [Fact]
    public void A_chosen_file_that_is_not_a_licence_is_stored_read_as_none_and_removed()
    {
        var folder = Path.Combine(Path.GetTempPath(), "pg-licence-" + Guid.NewGuid().ToString("N"));
        // The service keeps its copy under gardaNix/PortalGenius in the folder it is given, with
        // this fixed file name.
        var stored = Path.Combine(folder, "gardaNix", "PortalGenius", "gardaNix_PortalGenius_2022_1.license");
        var chosen = Path.Combine(folder, "chosen.pglicense");
        try
        {
            // As LicensingViewModel: at start GetLicense (no file yet), then SetLicense of the chosen file, GetLicense, RemoveLicense.
            var service = new LocalLicenseService(folder);
            // With no stored file yet, GetLicense gives null.
            Assert.Null(service.GetLicense());
            File.WriteAllText(chosen, "not a licence");

            service.SetLicense(chosen);
            // SetLicense copies the chosen file's content unchanged, even though it is no licence.
            Assert.Equal("not a licence", File.ReadAllText(stored));
            // Stored content that cannot be read as a licence also gives null.
            Assert.Null(service.GetLicense());
            service.RemoveLicense();

            Assert.False(File.Exists(stored));
        }
        finally
        {
            // The finally block deletes the folder even when an assertion fails.
            Directory.Delete(folder, true);
        }
    }

    /// <summary>
    /// An expired licence of either type is unavailable with no portals. A trial is limited to one
    /// portal and warns at 2 days but not at 10; a full licence is available and warns at 20 days
    /// but not at 60.
    /// </summary>
    [Theory]
    [InlineData(LicenseType.Trial, -5, false, false, LicenseStatus.Unavailable, 0)]
    [InlineData(LicenseType.Trial, 2, true, true, LicenseStatus.Limited, 1)]
    [InlineData(LicenseType.Trial, 10, true, false, LicenseStatus.Limited, 1)]
    [InlineData(LicenseType.Licensed, -5, false, false, LicenseStatus.Unavailable, 0)]
    [InlineData(LicenseType.Licensed, 20, true, true, LicenseStatus.Available, 0)]
    [InlineData(LicenseType.Licensed, 60, true, false, LicenseStatus.Available, 0)]
    public void Licence_expires_warns_and_sets_its_status(LicenseType type, int days, bool notExpired, bool expiring, LicenseStatus status, int portals)
    {
        // The extra hour keeps each expiry an hour past the whole number of days, so no case sits
        // on an exact day boundary.
        var license = new PortalGeniusLicense { Type = type, ExpirationDate = DateTime.Now.AddDays(days).AddHours(1) };

        license.SetStatus();

        Assert.Equal((notExpired, expiring, status, portals), (license.IsNotExpired, license.IsExpiring, license.AnalyzerLicense.Status, license.AnalyzerLicense.NumberOfAllowedPortals));
    }
}
