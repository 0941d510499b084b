/*
 * Basic authentication form. It defaults the user name to the current Windows account, requires
 * credentials of at least five characters and, on success, stores the encrypted password in the
 * login result.
 */
using System.Security.Principal;
using gardaNix.PortalGenius.ArcGIS;
using gardaNix.PortalGenius.Domain;
using gardaNix.PortalGenius.Library.Services;

namespace gardaNix.PortalGenius.Desktop.Controls.Authentication.ViewModel;

internal class BasicAuthenticationViewModel : AuthenticationBaseViewModel
{
    public BasicAuthenticationViewModel()
    {
    }

    protected override void ResetData()
    {
        UserName = WindowsIdentity.GetCurrent().Name;
    }

    protected override void SetAuthenticationMethod(AuthenticationInformation information)
    {
        information.Method = AuthenticationMethod.BasicAuthentication;
    }

    protected override void ExecuteLoginPortal(ArcGISPortalLoginResult result)
    {
        // Only the exact message "Unable to generate token." is replaced with a user-facing one;
        // other errors pass through unchanged.
        if (!string.IsNullOrEmpty(result.ErrorMessage) && result.ErrorMessage.Equals("Unable to generate token."))
            result.ErrorMessage = "Unable to login, username and/or password incorrect";

        if (result.SuccessfullLogin) result.Password = EncryptionHelper.EncryptString(Password.ToUnsecureString());
    }

    protected override bool LoginInformationIsValid()
    {
        if (PortalGeniusPortal == null) return false;

        // Both values must reach five characters, so "abcd" fails with any password. ErrorText is
        // updated as a side effect of each check.
        if (UserName.Length >= 5 && Password.ToUnsecureString().Length >= 5)
        {
            ErrorText = string.Empty;
            return true;
        }

        ErrorText = "minimum length of username or password is 5 characters";
        return false;
    }
}
