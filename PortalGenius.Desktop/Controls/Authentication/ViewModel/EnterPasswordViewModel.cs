/*
 * Modal password prompt. The view pushes the typed SecurePassword in, and the login command
 * unlocks at five characters. Either command records DialogResult and closes the dialog through
 * the assigned IDialogService.
 */
using System.Security;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MvvmDialogs;

namespace gardaNix.PortalGenius.Desktop.Controls.Authentication.ViewModel;

public class EnterPasswordViewModel : MvxViewModel, IModalDialogViewModel
{
    private string _windowTitle;
    private string _username;
    private SecureString _password;

    public MvxCommand CancelLoginCommand { get; }
    public MvxCommand LoginCommand { get; }

    public string UserName
    {
        get => _username;
        set => SetProperty(ref _username, value);
    }

    public string WindowTitle
    {
        get => _windowTitle;
        set => SetProperty(ref _windowTitle, value);
    }

    public IDialogService Window { get; set; }

    public bool? DialogResult { get; private set; }

    public SecureString Password
    {
        get => _password;
        set
        {
            SetProperty(ref _password, value);
            LoginCommand.RaiseCanExecuteChanged();
        }
    }

    public EnterPasswordViewModel()
    {
        // LoginCommand must exist before Password is set, because the Password setter raises its
        // CanExecuteChanged.
        LoginCommand = new MvxCommand(Login, CanLogin);
        Password = "".ToSecureString();
        CancelLoginCommand = new MvxCommand(CancelLogin);
        WindowTitle = "login to ArcGIS Enterprise";
    }

    private void CancelLogin()
    {
        // DialogResult is set before closing so the caller sees it once the modal call returns.
        // Window must be assigned before either command runs.
        DialogResult = false;
        Window.Close(this);
    }

    private bool CanLogin()
    {
        return Password.Length >= 5;
    }

    private void Login()
    {
        DialogResult = true;
        Window.Close(this);
    }
}
