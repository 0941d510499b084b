/*
 * View model for the main window that tracks the open project and toggles the backstage view. The
 * constructor subscribes to three Messenger messages. An update notice sets
 * PortalGeniusUpdateAvailable. A loaded project first shows FillGridsDialog and then becomes
 * Project. A deleted project clears Project. Two commands open the help document in a browser and
 * shut the application down.
 */
using System;
using System.Windows;
using log4net;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MvvmDialogs;
using gardaNix.PortalGenius.Desktop.Dialogs;
using gardaNix.PortalGenius.Desktop.Messages;
using gardaNix.PortalGenius.Domain;
using gardaNix.PortalGenius.Desktop.Domain;
using GalaSoft.MvvmLight.Messaging;

namespace gardaNix.PortalGenius.Desktop.ViewModels;

internal class MainWindowViewModel : MvxViewModel
{
    #region constants
    private const string HelpUrl = "http://www.help-site.example/wp-content/uploads/2021/12/gebruikers-handleiding.pdf";
    #endregion

    #region private members
        
    private readonly ILog _log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

    private bool _showBackstage;
    private bool _portalGeniusUpdateAvailable;
    private bool _licenseIsExpiring;
    private PortalGeniusProject _project;
    private GridType _selectedGridType;
    private IDialogService _dialogService;
    private string _applicationName;
    #endregion

    public MainWindowViewModel()
    {
        _dialogService = new DialogService();

        Messenger.Default.Register<PortalGeniusUpdateAvailable>(this, _ => { PortalGeniusUpdateAvailable = true; });
        // The dialog gets a new FillGridsDialogViewModel that shares this view model's dialog
        // service, and it is shown before Project is assigned.
        Messenger.Default.Register<ProjectLoadedMessage>(this, x => { _dialogService.ShowCustom<FillGridsDialog>(this, new FillGridsDialogViewModel(_dialogService)); Project = x.Project; });
        Messenger.Default.Register<ProjectDeletedMessage>(this, x => { Project = null; });

        CloseApplicationCommand = new MvxCommand(CloseApplication);
        OpenHelpCommand = new MvxCommand(OpenHelp);
        // The backstage starts visible because no project is loaded yet, which matches the rule in
        // the Project setter.
        ShowBackstage = true; 
        ApplicationName = "Portal Genius 2022.1";
    }

    #region public properties
    public MvxCommand CloseApplicationCommand { get; }
    public MvxCommand OpenHelpCommand { get; }


    public string ApplicationName
    {
        get => _applicationName;
        set => SetProperty(ref _applicationName, value);
    }

    public bool ShowBackstage
    {
        get => _showBackstage;
        set => SetProperty(ref _showBackstage, value);
    }
    public bool PortalGeniusUpdateAvailable
    {
        get => _portalGeniusUpdateAvailable;
        set => SetProperty(ref _portalGeniusUpdateAvailable, value);
    }

    public bool LicenseIsExpiring
    {
        get => _licenseIsExpiring;
        set => SetProperty(ref _licenseIsExpiring, value);
    }
    /// <summary>
    /// ShowBackstage is recomputed on every set: a loaded project sets it to false and null sets it
    /// to true. The two log lines bracket the set so its duration can be measured.
    /// </summary>
    public PortalGeniusProject Project { get => _project; set { _log.Info("[time] start set Project property"); SetProperty(ref _project, value); ShowBackstage = value == null; _log.Info("[time] end set Project property");} }

    public GridType SelectedGrid
    {
        get => _selectedGridType;
        set => SetProperty(ref _selectedGridType, value);
    }

    #endregion
    #region private methods

    private void OpenHelp()
    {
        new Uri(HelpUrl).OpenInBrowser();
    }

    private void CloseApplication()
    {
        Application.Current.Shutdown();
    }

    #endregion
}
