/*
 * OAuth2 form. It marks attempts as OAuth2, copies the anonymous flag into a successful result and
 * enables login only for ArcGIS Online portals.
 */
using gardaNix.PortalGenius.ArcGIS;
using gardaNix.PortalGenius.Domain;
using gardaNix.PortalGenius.Domain.ArcGIS;

namespace gardaNix.PortalGenius.Desktop.Controls.Authentication.ViewModel;

internal class OAuth2ViewModel : AuthenticationBaseViewModel
{
    private const string DEFAULTERRORTEXT = "not signed in";

    /// <summary>
    /// Nothing extra to reset; the base class already clears the password, status and anonymous
    /// flag.
    /// </summary>
    protected override void ResetData()
    {
    }

    protected override void SetAuthenticationMethod(AuthenticationInformation information)
    {
        information.Method = AuthenticationMethod.OAuth2;
    }

    protected override void ExecuteLoginPortal(ArcGISPortalLoginResult result)
    {
        if (result.SuccessfullLogin)
        {
            result.AccessToken = result.AccessToken;
            result.RefreshToken = result.RefreshToken;
            result.Username = result.Username;
            result.IsAnonymousLogin = LoginAnonymous;
            result.RefreshTokenDateTime = result.RefreshTokenDateTime;
        }
    }

    /// <summary>
    /// Returns true for any ArcGIS Online portal. While not logged in and with no error shown, it
    /// fills ErrorText with the default "not signed in" text.
    /// </summary>
    protected override bool LoginInformationIsValid()
    {
        if (PortalGeniusPortal == null) return false;
        if (PortalGeniusPortal.ArcGISPortalType != ArcGISPortalType.ArcGISOnline) return false;
        if (!LoginStatus && string.IsNullOrEmpty(ErrorText)) ErrorText = DEFAULTERRORTEXT;

        return true;
    }
}
