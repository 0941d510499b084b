/*
 * Turns the stored user name and password into a portal access token on a thread-pool thread,
 * either as a login result or as a runtime credential. ExecuteLoginAsync and CreateCredentials
 * each ask a new TokenGenerator for a token of their own; neither reuses the other's.
 */
using System;
using System.Threading.Tasks;
using Esri.ArcGISRuntime.Security;
using gardaNix.PortalGenius.ArcGIS;
using gardaNix.PortalGenius.ArcGIS.Authentication;
using gardaNix.PortalGenius.Domain;

namespace gardaNix.PortalGenius.Desktop.Controls.Authentication.Services;

/// <summary>
/// Logs in with user name and password: the portal's generateToken gives the access token.
/// </summary>
public class TokenBasedLoginHandler : LoginHandler
{
    private readonly AuthenticationInformation _information;

    public TokenBasedLoginHandler(AuthenticationInformation information) : base(information.PortalGeniusPortal)
    {
        _information = information;
    }

    /// <summary>
    /// A token login has no refresh token to revoke.
    /// </summary>
    public override void RevokeToken(string refreshToken)
    {
    }

    protected override Task<ArcGISPortalLoginResult> ExecuteLoginAsync() => Task.Run(() =>
    {
        var token = new TokenGenerator(_portalUrl).CreatePortalAccesToken(_information.UserName, _information.Password);
        // A failed login still returns this result: Username, ErrorMessage and the time are filled
        // in, but AccessToken and SuccessfullLogin stay unset.
        var result = new ArcGISPortalLoginResult
        {
            Username = _information.UserName,
            ErrorMessage = token.ErrorMessage,
            IsAnonymousLogin = _information.LoginAnonymous,
            AuthenticationMethod = AuthenticationMethod.BasicAuthentication,
            RefreshTokenDateTime = DateTime.Now
        };
        // Both checks must pass, e.g. an empty error message with an empty token is still a
        // failure.
        if (string.IsNullOrEmpty(token.ErrorMessage) && !string.IsNullOrEmpty(token.AccessToken))
        {
            result.AccessToken = token.AccessToken;
            result.SuccessfullLogin = true;
        }
        return result;
    });

    /// <summary>
    /// generateToken needs no registration.
    /// </summary>
    protected override void RegisterService()
    {
    }

    protected override Task<Credential> CreateCredentials(CredentialRequestInfo arg) => Task.Run<Credential>(() =>
    {
        var token = new TokenGenerator(_portalUrl).CreatePortalAccesToken(_information.UserName, _information.Password);
        // An empty token gives a null credential rather than an exception; the credential's
        // ServiceUri comes from the request, not from _portalUrl.
        return string.IsNullOrEmpty(token.AccessToken) ? null : new TokenCredential { ServiceUri = arg.ServiceUri, Token = token.AccessToken, UserName = _information.UserName };
    });
}
