using System;
using System.Threading.Tasks;
using Esri.ArcGISRuntime.Security;
using gardaNix.PortalGenius.ArcGIS;
using gardaNix.PortalGenius.ArcGIS.Authentication;
using gardaNix.PortalGenius.Domain;

namespace gardaNix.PortalGenius.Desktop.Controls.Authentication.Services;

/// <summary>
/// Logs in through the ArcGIS Runtime's OAuth sign-in; the credential it gives holds the access and refresh tokens.
/// An anonymous login signs in to nothing.
/// </summary>
public class OAuthBasedLoginHandler : LoginHandler
{
    private readonly AuthenticationInformation _information;

    public OAuthBasedLoginHandler(AuthenticationInformation information) : base(information.PortalGeniusPortal)
    {
        _information = information;
    }

    public override void RevokeToken(string refreshToken) => new TokenGenerator(_information.AppId, _portalUrl).RevokeRefreshToken(refreshToken);

    protected override async Task<ArcGISPortalLoginResult> ExecuteLoginAsync()
    {
        var result = new ArcGISPortalLoginResult { AuthenticationMethod = AuthenticationMethod.OAuth2, IsAnonymousLogin = _information.LoginAnonymous };
        if (_information.LoginAnonymous)
        {
            // An anonymous login asks for no credential and holds no tokens.
            result.SuccessfullLogin = true;
        }
        else if (await CreateCredentials(new CredentialRequestInfo { ServiceUri = _portalUrl }) is OAuthTokenCredential credential)
        {
            result.Username = credential.UserName;
            result.AccessToken = credential.Token;
            result.RefreshToken = credential.RefreshToken;
            result.RefreshTokenDateTime = DateTime.Now;
            result.SuccessfullLogin = true;
        }
        return result;
    }

    /// <summary>
    /// The runtime's sign-in needs no registration beyond the credential request.
    /// </summary>
    protected override void RegisterService()
    {
    }

    protected override Task<Credential> CreateCredentials(CredentialRequestInfo arg) => AuthenticationManager.Current.GenerateCredentialAsync(arg.ServiceUri);
}
