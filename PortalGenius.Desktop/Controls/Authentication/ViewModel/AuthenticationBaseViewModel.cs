/*
 * Shared base for the login view models. It holds the form fields, builds an
 * AuthenticationInformation from them, passes it to PortalLoginService and broadcasts the outcome.
 * Subclasses pick the authentication method, post-process the result, validate input and reset
 * their own fields. The portal arrives only through PortalInformationMessage, and either a
 * new-project or a portal message resets the form.
 */
using System.Security;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using gardaNix.PortalGenius.ArcGIS;
using gardaNix.PortalGenius.Database.Domain;
using gardaNix.PortalGenius.Desktop.Controls.Authentication.Messages;
using gardaNix.PortalGenius.Desktop.Controls.Authentication.Services;
using gardaNix.PortalGenius.Desktop.Messages;

namespace gardaNix.PortalGenius.Desktop.Controls.Authentication.ViewModel;

internal abstract class AuthenticationBaseViewModel : MvxViewModel
{
    private string _errorText;
    private bool _loginStatus;
    private bool _loginAnonymous;
    protected SecureString _password;
    private string _username;

    protected AuthenticationBaseViewModel()
    {
        // A new project clears the form and sets the portal to null; a portal message clears the
        // form but keeps the portal it carries.
        Messenger.Default.Register<NewProjectCreatedMessage>(this, _ => ResetForm());
        Messenger.Default.Register<PortalInformationMessage>(this, ResetForm);

        // The field is set directly because the Password setter calls UpdateCommands, which would
        // dereference LoginPortalCommand before the next line creates it.
        _password = new SecureString();

        LoginPortalCommand = new MvxAsyncCommand(LoginPortal, CanLoginPortal);
    }

    public MvxAsyncCommand LoginPortalCommand { get; }
    
    protected PortalGeniusPortal PortalGeniusPortal { get; set; }

    public bool LoginAnonymous
    {
        get => _loginAnonymous;
        set => SetProperty(ref _loginAnonymous, value);
    }

    public bool LoginStatus
    {
        get => _loginStatus;
        set => SetProperty(ref _loginStatus, value);
    }

    public string ErrorText
    {
        get => _errorText;
        set => SetProperty(ref _errorText, value);
    }

    public SecureString Password
    {
        get => _password;
        set
        {
            SetProperty(ref _password, value);
            UpdateCommands();
        }
    }

    public string UserName
    {
        get => _username;
        set
        {
            SetProperty(ref _username, value);
            UpdateCommands();
        }
    }

    private void ResetForm()
    {
        ResetForm(null);
    }

    /// <summary>
    /// This goes through the property setters, so setting Password also re-evaluates the login
    /// command before the subclass's ResetData runs.
    /// </summary>
    private void ResetForm(PortalInformationMessage data)
    {
        PortalGeniusPortal = data?.PortalGeniusPortal;
        Password = string.Empty.ToSecureString();
        LoginStatus = false;
        LoginAnonymous = false;
        ResetData();
    }

    private async Task LoginPortal()
    {
        // ExecuteLoginPortal runs before ErrorText is copied, so a message rewritten by a subclass
        // is the one that is shown and sent.
        var loginResult = await PortalLoginService.LoginToPortal(CreateAuthenticationInformation());

        ExecuteLoginPortal(loginResult);

        ErrorText = loginResult.ErrorMessage;
        LoginStatus = loginResult.SuccessfullLogin;

        Messenger.Default.Send(new LoginResultMessage(loginResult));
    }

    private AuthenticationInformation CreateAuthenticationInformation()
    {
        // The object is built without a proxy, so the proxy override in AuthenticationInformation
        // never applies here and the method is whatever SetAuthenticationMethod sets.
        var authenticationInformation = new AuthenticationInformation
        {
            PortalGeniusPortal = PortalGeniusPortal,
            LoginAnonymous = LoginAnonymous,
            Password = Password,
            UserName = UserName
        };

        SetAuthenticationMethod(authenticationInformation);

        return authenticationInformation;
    }

    protected abstract void SetAuthenticationMethod(AuthenticationInformation information);

    protected abstract void ExecuteLoginPortal(ArcGISPortalLoginResult result);

    private bool CanLoginPortal()
    {
        return LoginInformationIsValid();
    }

    protected abstract bool LoginInformationIsValid();

    protected void UpdateCommands()
    {
        LoginPortalCommand.RaiseCanExecuteChanged();
    }

    protected abstract void ResetData();
}
