/*
 * Carries the outcome of a portal login, keeping the access and refresh tokens in SecureString
 * fields that are converted when set and read.
 */
using System.Security;
using gardaNix.PortalGenius.Domain;

namespace gardaNix.PortalGenius.ArcGIS;

public class ArcGISPortalLoginResult
{
    private SecureString _accessToken;
    private SecureString _refreshToken;

    public string Username { get; internal set; }

    public string AccessToken
    {
        // Returns the converted value as it is, whereas the refresh token getter below turns an
        // empty string into null.
        get => _accessToken.ToUnsecureString(false, true);
        internal set => _accessToken = value.ToSecureString(false, true);
    }

    public string RefreshToken
    {
        get
        {
            var value = _refreshToken.ToUnsecureString(false, true);
            // Empty and null both come back as null, so callers can test for a missing refresh
            // token with a single null check.
            return !string.IsNullOrEmpty(value) ? value : null;
        }
        internal set => _refreshToken = value.ToSecureString(false, true);
    }

    public bool SuccessfullLogin { get; internal set; }

    public string ErrorMessage { get; set; }

    public bool IsAnonymousLogin { get; set; }

    public DateTime RefreshTokenDateTime { get; set; }

    public string Password { get; set; }

    public AuthenticationMethod AuthenticationMethod { get; set; }
}
