/*
 * Messenger payload that LicensingViewModel sends after each license load or logout.
 */
namespace gardaNix.PortalGenius.Desktop.Controls.Licensing.Messages
{
    public class PortalGeniusLicenseLoginStatusChanged
    {
        public bool IsSignedIn { get; set; }
        public bool LicenseIsExpiring { get; set; }
    }
}
