/*
 * Dialog view model that opens a stored project. For basic-authentication projects that need
 * syncing, it first logs in with the decrypted stored password to get a fresh access token. When
 * AlwaysSyncOnOpenProject is set, or LastLogin still equals the default date, ProjectDataLoader
 * then fetches portal data, runs the analysis and saves the results. LoadPhase advances as each
 * step starts, so the view can follow it through LoadPhaseIndex. DialogResult reports the loader's
 * success, or true when no sync is needed, and the dialog then closes through Window.
 */
using System;
using System.Linq.Expressions;
using System.Net;
using System.Reflection;
using System.Security;
using System.Threading.Tasks;
using log4net;
using gardaNix.PortalGenius.DataServices;
using gardaNix.PortalGenius.Desktop.Controls.Authentication;
using gardaNix.PortalGenius.Desktop.Controls.Authentication.Services;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MvvmDialogs;
using gardaNix.PortalGenius.ArcGIS;
using gardaNix.PortalGenius.Content;
using gardaNix.PortalGenius.Database.Domain;
using gardaNix.PortalGenius.Domain;
using gardaNix.PortalGenius.Library.Services;
using gardaNix.PortalGenius.Project;

namespace gardaNix.PortalGenius.Desktop.Controls.Project.ViewModels
{
  public class LoadProjectDialogViewModel : MvxViewModel, IModalDialogViewModel
  {
    private string _windowTitle;
    private LoadContentPhase _loadPhase;
    private readonly IProjectService _projectService;
    private readonly IPortalDataService _portalDataService;
    private int _loadPhaseIndex;
    private DatabaseProject _projectToLoad;

    public MvxAsyncCommand LoadProjectCommand { get; }
    public IDialogService Window { get; set; }
    public bool? DialogResult { get; private set; }
    
    public string WindowTitle
    {
      get => _windowTitle;
      set => SetProperty(ref _windowTitle, value);
    }

    public PortalGeniusProject Result { get; private set; }

    public int LoadPhaseIndex
    {
      get => _loadPhaseIndex;
      set => SetProperty(ref _loadPhaseIndex, value);
    }

    public LoadContentPhase LoadPhase
    {
      get { return _loadPhase; }
      set
      {
        SetProperty(ref _loadPhase, value);
        // The index is the enum's integer value, so the order of LoadContentPhase members decides
        // what the view sees.
        LoadPhaseIndex = (int)value;
      }
    }

    public LoadProjectDialogViewModel(IProjectService projectService, IPortalDataService portalDataService)
    {
      LoadProjectCommand = new MvxAsyncCommand(LoadContent);
      // The phase starts at LoadContentFromPortal; only LoadPortal moves it on from there.
      LoadPhase = LoadContentPhase.LoadContentFromPortal;
      _projectService = projectService;
      _portalDataService = portalDataService;
    }

    public DatabaseProject ProjectToLoad
    {
      get => _projectToLoad;
      set
      {
        SetProperty(ref _projectToLoad, value);

        if (value != null)
          WindowTitle = "loading project (" + value.Name + ")";
      }
    }

    private async Task LoadContent()
    {
      await LoadPortal();
      // Close runs only when LoadPortal finishes without throwing.
      Window.Close(this);
    }

    private async Task LoadDummyPortal()
    {
    }
    
    private async Task LoadPortal()
    {
      try
      {
          // A LastLogin still equal to PortalGeniusProject.DefaultLoginDate marks a project never
          // logged into, and that project is synced regardless of its setting.
          var firstTimeload = ProjectToLoad.LastLogin.Equals(PortalGeniusProject.DefaultLoginDate);

        if (ProjectToLoad.AuthenticationMethod == AuthenticationMethod.BasicAuthentication && 
            (ProjectToLoad.AlwaysSyncOnOpenProject | firstTimeload) )
        {
          var decryptedPassword = EncryptionHelper.DecryptString(ProjectToLoad.Password);
          var loginResult = await PortalLoginService.LoginToPortal(
            CreateAuthenticationInformation(
              ProjectToLoad.ArcGisPortal,
              false,
              ProjectToLoad.UserName,
              decryptedPassword.ToSecureString(true, false),
              ProjectToLoad.AuthenticationMethod
            ));
          // Only the access token is kept from the login, and it is stored on ProjectToLoad, which
          // the loader below is built from.
          ProjectToLoad.AccessToken = loginResult.AccessToken;
        }
        
        if (ProjectToLoad.AlwaysSyncOnOpenProject | firstTimeload)
        {
          ProjectDataLoader projectLoader = new ProjectDataLoader(ProjectToLoad);

          _log.Debug("[time] start load portal");

          _log.Debug("[time] start LoadDataFromPortal");
          await projectLoader.LoadDataFromPortal();
          _log.Debug("[time] end LoadDataFromPortal");

          // Each phase is set between awaits, so the bound view updates as the next step begins.
          LoadPhase = LoadContentPhase.PerformAnalysis;

          _log.Debug("[time] start PerformAnalysis");
          await projectLoader.PerformAnalysis();
          _log.Debug("[time] end PerformAnalysis");

          LoadPhase = LoadContentPhase.SaveDataToTheDatabase;

          _log.Debug("[time] start SaveDataToTheDatabase");
          await projectLoader.SaveDataToTheDatabase(_projectService);
          _log.Debug("[time] end SaveDataToTheDatabase");

          // A load where Succes is false still closes the dialog, with DialogResult false.
          DialogResult = projectLoader.Succes;

          _log.Debug("[time] eind load portal");
        }
        else
        {
          // No sync is needed, so nothing is fetched or analysed and the dialog reports success
          // directly.
          DialogResult = true;
        }
      }
      catch (Exception ex)
      {
        _log.Error(ex);
        Console.WriteLine(ex);
        throw;
      }
    }

    private AuthenticationInformation CreateAuthenticationInformation(PortalGeniusPortal arcGisPortal,
      bool loginAnonymous, string userName, SecureString password, AuthenticationMethod method)
    {
      // The only call shown passes loginAnonymous as false, and every call passes null to the
      // AuthenticationInformation constructor.
      return new AuthenticationInformation(null)
      {
        PortalGeniusPortal = arcGisPortal,
        LoginAnonymous = loginAnonymous,
        UserName = userName,
        Password = password,
        Method = method
      };
    }
    
    private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
  }
}
