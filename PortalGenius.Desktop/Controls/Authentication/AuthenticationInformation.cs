/*
 * Carries one login attempt's inputs (portal, method, anonymous flag, user name, secure password
 * and refresh token) from a view model to the login service. Its Method getter can override the
 * chosen method when a proxy is present.
 */
using log4net;
using System.Net;
using System.Reflection;
using System.Security;
using gardaNix.PortalGenius.Database.Domain;
using gardaNix.PortalGenius.Domain;
using gardaNix.PortalGenius.Domain.ArcGIS;

namespace gardaNix.PortalGenius.Desktop.Controls.Authentication;

public class AuthenticationInformation
{
    private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    private readonly WebProxy _proxy;
    private AuthenticationMethod _method;

    public AuthenticationInformation(WebProxy proxy = null)
    {
        AppId = "YOUR_ARCGIS_APP_ID";
        _proxy = proxy;
    }

    /// <summary>
    /// For an ArcGIS Online portal with a non-null proxy the getter returns BasicAuthentication
    /// whatever was set; in every other case it returns the stored value, so the setter alone
    /// decides when no proxy was passed.
    /// </summary>
    public AuthenticationMethod Method
    {
        get
        {
            if (PortalGeniusPortal != null &&
                PortalGeniusPortal.ArcGISPortalType == ArcGISPortalType.ArcGISOnline && _proxy != null)
            {
                _log.Debug($"authentication method is basic authentication: {PortalGeniusPortal.ArcGISPortalType}");
                return AuthenticationMethod.BasicAuthentication;
            }
            _log.Debug($"authentication method is {_method}");

            return _method;
        }
        set => _method = value;
    }

    public string AppId { get; }

    public PortalGeniusPortal PortalGeniusPortal { get; set; }

    public bool LoginAnonymous { get; set; }

    public string UserName { get; set; }

    public SecureString Password { get; set; }

    public string RefreshToken { get; set; }
}
