/*
 * Runs a portal login by choosing a handler from the authentication method. The one-argument
 * overload builds an OAuth-based and a token-based handler. The two-handler overload dispatches to
 * one of them, so callers or tests can supply their own handlers.
 */
using System.Net.Http;
using System.Threading.Tasks;
using gardaNix.PortalGenius.ArcGIS;
using gardaNix.PortalGenius.ArcGIS.Authentication;
using gardaNix.PortalGenius.Desktop.Controls.Authentication.ArcGIS;
using gardaNix.PortalGenius.Desktop.Controls.Authentication.ViewModel;
using gardaNix.PortalGenius.Domain;

namespace gardaNix.PortalGenius.Desktop.Controls.Authentication.Services;

public class PortalLoginService
{
    public static async Task<ArcGISPortalLoginResult> LoginToPortal(AuthenticationInformation authenticationInformation)
    {
        var oAuth2AuthenticationHandler = new OAuthBasedLoginHandler(authenticationInformation);
        var basicAuthenticationHandler = new TokenBasedLoginHandler(authenticationInformation);

        return await LoginToPortal(authenticationInformation, oAuth2AuthenticationHandler,
            basicAuthenticationHandler);
    }

    public static async Task<ArcGISPortalLoginResult> LoginToPortal(AuthenticationInformation authenticationInformation,
        IAuthenticationHandler oauth2, IAuthenticationHandler basicAuthentication)
    {
        ArcGISPortalLoginResult result = null;

        // Method may be replaced by the proxy rule in AuthenticationInformation. Any method other
        // than these two cases leaves the result null.
        switch (authenticationInformation.Method)
        {
            case AuthenticationMethod.OAuth2:
                result = await oauth2.LoginAsync();
                
                if (result.SuccessfullLogin)
                {
                    oauth2.RevokeToken(authenticationInformation.RefreshToken);
                }
                break;
            case AuthenticationMethod.BasicAuthentication:
                // Basic login is attempted only with a non-empty user name and a non-empty
                // password; otherwise null is returned without calling the handler.
                if (!string.IsNullOrEmpty(authenticationInformation.UserName) &&
                    authenticationInformation.Password.Length > 0)
                    result = await basicAuthentication.LoginAsync();
                break;
        }

        return result;
    }
}
