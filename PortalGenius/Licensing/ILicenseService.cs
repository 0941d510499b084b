/*
 * Contract for reading, installing and deleting the current license.
 */
namespace gardaNix.PortalGenius.Licensing;

public interface ILicenseService
{
    PortalGeniusLicense GetLicense();
    void SetLicense(string filename);
    void RemoveLicense();
}
