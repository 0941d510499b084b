/*
 * Keeps one license file under a per-user folder and turns it into a license object. GetLicense
 * reads the file, removes four Decrypt layers and deserializes the JSON result. SetLicense copies
 * a supplied file over it, and RemoveLicense deletes it. Failures in copying, deleting, decrypting
 * and parsing are logged and swallowed, so callers get null or no effect rather than an exception.
 */
using System;
using System.IO;
using System.Reflection;
using log4net;

namespace gardaNix.PortalGenius.Licensing;

public class LocalLicenseService : ILicenseService
{
    private const string LICENSEFILE = "gardaNix_PortalGenius_2022_1.license";
    private readonly string _filePath;
    private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    /// <summary>
    /// The default base is the current user's local application data folder.
    /// </summary>
    public LocalLicenseService() : this(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData))
    {
    }

    /// <summary>
    /// The base directory can be injected; the file always sits two fixed subfolders below it.
    /// </summary>
    internal LocalLicenseService(string directory)
    {
        _filePath = Path.Combine(directory, "gardaNix", "PortalGenius", LICENSEFILE);
    }

    public PortalGeniusLicense GetLicense()
    {
        CreateLocalStorageDirectory();

        // A missing file means no license is installed, reported as null rather than as an
        // exception.
        if (!File.Exists(_filePath))
        {
            _log.Warn("no portalGeniusLicense file locally");
            return null;
        }

        var encryptedLicenseData = File.ReadAllText(_filePath);
        var decryptedLicenseJsondata = string.Empty;
        try
        {
            // Each Decrypt works on the previous call's output, so the keys are applied in the
            // order listed; any exception yields null.
            decryptedLicenseJsondata = encryptedLicenseData
                .Decrypt("2022_1")
                .Decrypt("Desktop")
                .Decrypt("gardaNix")
                .Decrypt("PortalGenius");
        }
        catch (Exception)
        {
            _log.Error($"can't read license information from: {_filePath}");
            return null;
        }

        // Stays null if deserialization throws, so both failure paths return null.
        PortalGeniusLicense license = null;
        try
        {
            license = Newtonsoft.Json.JsonConvert.DeserializeObject<PortalGeniusLicense>(decryptedLicenseJsondata);
            _log.Debug(license);
        }
        catch (Exception e)
        {
            _log.Exception(e);
        }

        return license;
    }

    public void SetLicense(string filename)
    {
        CreateLocalStorageDirectory();

        try
        {
            // Overwrite is allowed, so a new license replaces an old one; a failure is only
            // logged.
            File.Copy(filename, _filePath, true);
        }
        catch (Exception e)
        {
            _log.Error(e);
        }
    }

    public void RemoveLicense()
    {
        // Having nothing to delete is not an error.
        if (!File.Exists(_filePath))
        {
            return;
        }

        try
        {
            File.Delete(_filePath);
        }
        catch (Exception e)
        {
            _log.Error(e);
        }
    }

    /// <summary>
    /// Runs before reading and copying so that the target folder exists; a failure here is logged,
    /// and the following file operation then fails or finds nothing.
    /// </summary>
    private void CreateLocalStorageDirectory()
    {
        var directory = Path.GetDirectoryName(_filePath);
        _log.Debug($"encrypted users storage directory: {directory}");
        if (!Directory.Exists(directory))
        {
            _log.Debug("encrypted users storage directory does not exist");
            try
            {
                Directory.CreateDirectory(directory);
                _log.Debug("encrypted users storage directory created");
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
        }
    }
}
