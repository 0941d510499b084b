/*
 * Backs the export ribbon: users, items and groups lists are assigned from outside, and checkbox
 * flags choose which of them to include. Every change to a list, a flag or the selected grid calls
 * UpdateCommands. UpdateCommands recomputes the per-list availability flags, refreshes the enabled
 * state of the three commands and reloads the local license. Each export asks for a file name
 * through a save dialog, then writes Excel, Word or CSV. Any exception while writing is logged and
 * shown as a generic error box.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using log4net;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MvvmDialogs;
using MvvmDialogs.FrameworkDialogs.MessageBox;
using MvvmDialogs.FrameworkDialogs.SaveFile;
using gardaNix.PortalGenius.Desktop.Domain;
using gardaNix.PortalGenius.Domain;
using gardaNix.PortalGenius.Export;
using gardaNix.PortalGenius.Export.Csv;
using gardaNix.PortalGenius.Export.Excel;
using gardaNix.PortalGenius.Export.Word;
using gardaNix.PortalGenius.Licensing;

namespace gardaNix.PortalGenius.Desktop.Controls.Menu.Analyzer.ViewModels
{
    internal class ExportViewModel : MvxViewModel
    {
        private readonly IDialogService _dialogService;
        private static readonly ILog _log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private PortalGeniusProject _project;

        private GridType _selectedGridType;
        private List<PortalGeniusUser> _users;
        private List<PortalGeniusItem> _items;
        private List<PortalGeniusGroup> _groups;
        private bool _itemsSelectedForExport;
        private bool _exportGroups;
        private bool _exportItems;
        private bool _exportUsers;
        private bool _canExportItems;
        private bool _canExportUsers;
        private bool _canExportGroups;
        /// <summary>
        /// Reloaded on every UpdateCommands call. Because the constructor sets the export flags, it
        /// is filled as soon as the view model exists, and the Excel export reads its type.
        /// </summary>
        private PortalGeniusLicense _license;

        public MvxCommand ExportUsersToCsvCommand { get; }
        public MvxCommand ExportItemsToDocumentCommand { get; }
        public MvxCommand ExportEntitiesToExcelCommand { get; }

        public bool ItemsSelectedForExport
        {
            get => _itemsSelectedForExport;
            set => SetProperty(ref _itemsSelectedForExport, value);
        }

        /// <summary>
        /// The export flags are the user's choices; changing one re-evaluates which commands are
        /// enabled.
        /// </summary>
        public bool ExportItems
        {
            get => _exportItems;
            set
            {
                SetProperty(ref _exportItems, value);
                UpdateCommands();
            }
        }

        public bool ExportUsers
        {
            get => _exportUsers;
            set
            {
                SetProperty(ref _exportUsers, value);
                UpdateCommands();
            }
        }

        public bool ExportGroups
        {
            get => _exportGroups;
            set
            {
                SetProperty(ref _exportGroups, value);
                UpdateCommands();
            }
        }

        /// <summary>
        /// The CanExport flags say whether the matching list has any entries. They are recomputed
        /// in UpdateCommands, so values set directly are overwritten on the next update.
        /// </summary>
        public bool CanExportItems
        {
            get => _canExportItems;
            set => SetProperty(ref _canExportItems, value);
        }

        public bool CanExportUsers
        {
            get => _canExportUsers;
            set => SetProperty(ref _canExportUsers, value);
        }

        public bool CanExportGroups
        {
            get => _canExportGroups;
            set => SetProperty(ref _canExportGroups, value);
        }

        public PortalGeniusProject Project
        {
            get => _project;
            set => SetProperty(ref _project, value);
        }

        /// <summary>
        /// A null list gives false here as well, because the lifted comparison null &gt; 0 is
        /// false. The flags must be set before RaiseCanExecuteChanged, since the can-execute
        /// methods read them.
        /// </summary>
        private void UpdateCommands()
        {
            CanExportGroups = Groups?.Count > 0;
            CanExportItems = Items?.Count > 0;
            CanExportUsers = Users?.Count > 0;
            
            ExportItemsToDocumentCommand.RaiseCanExecuteChanged();
            ExportEntitiesToExcelCommand.RaiseCanExecuteChanged();
            ExportUsersToCsvCommand.RaiseCanExecuteChanged();
            var licenseService = new LocalLicenseService();
            _license = licenseService.GetLicense();
        }
        
        public GridType SelectedGrid
        {
            get => _selectedGridType;
            set
            {
                SetProperty(ref _selectedGridType, value);
                UpdateCommands();
            }
        }

        public List<PortalGeniusUser> Users
        {
            get => _users;
            set
            {
                SetProperty(ref _users, value);
                UpdateCommands();
            }
        }

        public List<PortalGeniusItem> Items
        {
            get => _items;
            set
            {
                SetProperty(ref _items, value);
                UpdateCommands();
            }
        }

        public List<PortalGeniusGroup> Groups
        {
            get => _groups;
            set
            {
                SetProperty(ref _groups, value);
                UpdateCommands();
            }
        }

        /// <summary>
        /// The commands must exist before the flags are set, because each flag setter calls
        /// UpdateCommands, which raises CanExecuteChanged on all three. With the lists still null,
        /// every command starts disabled.
        /// </summary>
        public ExportViewModel()
        {
            _dialogService = new DialogService();
            ExportUsersToCsvCommand = new MvxCommand(ExportUsersToCsv, CanExportUsersToCsv);
            ExportEntitiesToExcelCommand = new MvxCommand(ExportEntitiesToExcel, CanExportEntitiesToExcel);
            ExportItemsToDocumentCommand = new MvxCommand(ExportItemsToDocument, CanExportItemsToDocument);
            
            ExportGroups = true;
            ExportUsers = true; 
            ExportItems = true; 
        }

        private void ExportEntitiesToExcel()
        {
            var settings = CreateFileSaveSettings(ExportFormat.Excel);
            // Nothing is written unless the user confirms the save dialog.
            if (_dialogService.ShowSaveFileDialog(this, settings).Value)
            {
                try
                {
                    // An unchecked category is exported as an empty list, so the Excel exporter
                    // still receives all three lists.
                    var items = ExportItems ? Items : new List<PortalGeniusItem>();
                    var users = ExportUsers ? Users : new List<PortalGeniusUser>();
                    var groups = ExportGroups ? Groups : new List<PortalGeniusGroup>();
                    
                    // The last argument is true only when the license type is Licensed.
                    var service = new ExcelExporter(settings.FileName, items, users, groups, Project.PortalUri.AbsoluteUri, _license.Type == LicenseType.Licensed);
                    service.CreateAndSaveDocument();
                }
                catch (Exception exception)
                {
                    HandleError(exception);
                }
            }
        }

        /// <summary>
        /// Enabled when at least one category is both checked and non-empty. For example, 5 items
        /// with ExportItems checked, users unchecked and groups empty gives true.
        /// </summary>
        private bool CanExportEntitiesToExcel()
        {
            var itemExportable = ExportItems && CanExportItems;
            var usersExportable = ExportUsers && CanExportUsers;
            var groupsExportable = ExportGroups && CanExportGroups;
            return itemExportable || usersExportable || groupsExportable;
        }
        /// <summary>
        /// The Word export covers items only, so it ignores the user and group flags.
        /// </summary>
        private bool CanExportItemsToDocument()
        {
            return CanExportItems && ExportItems;
        }

        private void ExportItemsToDocument()
        {
            var settings = CreateFileSaveSettings(ExportFormat.Word);
            
            if (_dialogService.ShowSaveFileDialog(this, settings).Value)
            {
                try
                {
                    var service = new WordExporter(settings.FileName, Items, Project.PortalUri.AbsoluteUri);
                    service.CreateAndSaveDocument();
                }
                catch (Exception exception)
                {
                    HandleError(exception);
                }
            }
        }

        private void HandleError(Exception e)
        {
            _log.Error(e);
            var settings = new MessageBoxSettings
            {
                Caption = "Error",
                MessageBoxText = "error saving the document",
                Icon = MessageBoxImage.Error
            };
            _dialogService.ShowMessageBox(this, settings);
        }

        /// <summary>
        /// Defaults to "Portal Genius export" in the user's Documents folder. AddExtension lets the
        /// dialog append the extension from the filter. A format other than the three handled cases
        /// leaves Filter unset.
        /// </summary>
        private SaveFileDialogSettings CreateFileSaveSettings(ExportFormat format)
        {
            var settings = new SaveFileDialogSettings
                {
                    AddExtension = true,
                    FileName = "Portal Genius export",
                    InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments)
                }
                ;
            switch (format)
            {
                case ExportFormat.Word :
                    settings.Filter = "Word document (*.docx)|*.docx";
                    break;
                case ExportFormat.Excel :
                    settings.Filter = "Excel document (*.xlsx)|*.xlsx";
                    break; 
                case ExportFormat.Csv :
                    settings.Filter = "csv-file (*.csv)|*.csv";
                    break;
            }
            return settings;
        }

        /// <summary>
        /// The CSV export checks only that users exist; the ExportUsers checkbox is not consulted.
        /// </summary>
        private bool CanExportUsersToCsv()
        {
            return CanExportUsers;
        }

        private void ExportUsersToCsv()
        {
            var settings = CreateFileSaveSettings(ExportFormat.Csv);

            if (_dialogService.ShowSaveFileDialog(this, settings).Value)
            {
                try
                {
                    var service = new CsvExporter();
                    service.WriteUsersToCSVFile(settings.FileName, Users);
                }
                catch (Exception exception)
                {
                    HandleError(exception);
                }
            }
        }
    }
}
