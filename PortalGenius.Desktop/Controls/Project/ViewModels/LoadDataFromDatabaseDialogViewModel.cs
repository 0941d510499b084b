/*
 * Dialog view model that reads a stored project's content through ContentReader and exposes it as
 * Result. The load command awaits the read and then closes the dialog through Window. DialogResult
 * is true only when a project came back. ProjectToLoad must be set first, because its Id and Name
 * are used without null checks.
 */
using System;
using System.Reflection;
using System.Threading.Tasks;
using log4net;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MvvmDialogs;
using gardaNix.PortalGenius.Content;
using gardaNix.PortalGenius.Database.Domain;
using gardaNix.PortalGenius.DataServices;
using gardaNix.PortalGenius.Domain;

namespace gardaNix.PortalGenius.Desktop.Controls.Project.ViewModels
{
  public class LoadDataFromDatabaseDialogViewModel : MvxViewModel, IModalDialogViewModel
  {
    private string _windowTitle;
    private readonly IProjectService _projectService;
    private readonly IPortalDataService _portalDataService;
    private DatabaseProject _projectToLoad;

    public bool? DialogResult { get; private set; }
    public IDialogService Window { get; set; }

    public MvxAsyncCommand LoadProjectCommand { get; }
    public PortalGeniusProject Result { get; private set; }

    public LoadDataFromDatabaseDialogViewModel(IProjectService projectService, IPortalDataService portalDataService)
    {
      LoadProjectCommand = new MvxAsyncCommand(LoadContent);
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
          WindowTitle = "loading database (" + value.Name + ")";
      }
    }
  
    public string WindowTitle
    {
      get { return _windowTitle; }
      set => SetProperty(ref _windowTitle, value);
    }
    
    private async Task LoadContent()
    {
      await LoadPortal();
      // Reached only when LoadPortal completes. On an exception the dialog stays open and
      // DialogResult keeps its previous value, which starts as null.
      Window.Close(this);
    }
      
      private async Task LoadPortal()
      {
          try
          {
              // A new reader is built for each load from the two injected services.
              var contentReader = new ContentReader(_projectService, _portalDataService);

              _log.Debug("[time] start read project content: " + _projectToLoad.Name);

              var project = await contentReader.ReadData(_projectToLoad.Id);
              // A null read means failure: Result keeps any earlier value, and the end-timing log
              // line is skipped.
              if (project == null)
              {
                  DialogResult = false;
                  return;
              }
              
              Result = project;
              DialogResult = true;
              _log.Debug("[time] end read project content: " + _projectToLoad.Name);
          }
          catch (Exception ex)
          {
              _log.Error(ex);
              Console.WriteLine(ex);
              // The exception is logged, then rethrown to the awaiting LoadContent, which skips
              // Close.
              throw;
          }
      }
      
    private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
  }
}
