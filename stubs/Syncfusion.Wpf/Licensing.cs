// Stand-in for Syncfusion.Licensing (no registry serves the WPF controls): only the members the desktop program calls.
// The stand-in controls need no key; a registered key is kept but cannot be validated here.
namespace Syncfusion.Licensing
{
    public enum Platform
    {
        WPF
    }

    public static class SyncfusionLicenseProvider
    {
        private static string _key;

        public static void RegisterLicense(string licenseKey)
        {
            _key = licenseKey;
        }

        /// <summary>Always false: this stand-in cannot validate Syncfusion keys; the message says whether one was registered.</summary>
        public static bool ValidateLicense(Platform platform, out string message)
        {
            message = string.IsNullOrEmpty(_key)
                ? $"no Syncfusion licence key registered for {platform}"
                : $"a Syncfusion licence key is registered for {platform}; the stand-in controls do not validate it";
            return false;
        }
    }
}
