/*
 * View model for a dialog that shows one portal entity as JSON in one of three views: metadata
 * fetched from the portal when the entity is assigned, the entity's own Data string, or the entity
 * serialized by Json.NET. Each view command sets the three checked flags so that one is true, then
 * puts that view's text into Json, which the window binds to and which the copy command reads.
 * Saving does not read Json; it rebuilds the text from the checked flags through GetContent.
 * Project and AccessToken are read while PortalGeniusEntity is being assigned, because the setter
 * fetches metadata at once.
 */
using log4net;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MvvmDialogs;
using MvvmDialogs.FrameworkDialogs.MessageBox;
using MvvmDialogs.FrameworkDialogs.SaveFile;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using gardaNix.PortalGenius.ArcGIS;
using gardaNix.PortalGenius.Domain;

namespace gardaNix.PortalGenius.Desktop.Controls.JsonViewer.ViewModels
{
    public class JsonViewerViewModel : MvxViewModel, IModalDialogViewModel
    {

        #region "Logger"

        /// <summary>
        /// The logger is named after the declaring type, found by reflection on the current method.
        /// </summary>
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        #region properties
        public MvxCommand SaveJsonCommand { get; }
        public MvxCommand MetadataCommand { get; }
        public MvxCommand ItemdataCommand { get; }
        public MvxCommand PortalGeniusJsonCommand { get; }
        public MvxCommand CopyToClipboardCommand { get; }

        /// <summary>
        /// The three checked flags below track which view is shown; GetContent and GetFileName
        /// decide from them which text and which file name to use.
        /// </summary>
        private bool _metadataCommandIsChecked;
        private bool _itemdataCommandIsChecked;
        private bool _debugIsEnabled;
        private bool _PAJsonCommandIsChecked;
        private bool _showOverlay;
        private PortalGeniusEntity _entity;
        private readonly IDialogService _dialogService;
        private string _json;
        private string _windowTitle;
        private string _metadata;
        /// <summary>
        /// Loaded entities point at each other (an item's owner lists the item), so each object is written once and
        /// met again as a reference: the loops are left out.
        /// </summary>
        private static readonly JsonSerializerSettings _entitySerializerSettings = new JsonSerializerSettings { PreserveReferencesHandling = PreserveReferencesHandling.Objects };

        #endregion

        #region constructor

        public JsonViewerViewModel(IDialogService dialogService)
        {
            MetadataCommand = new MvxCommand(ExecuteMetadataCommand);
            ItemdataCommand = new MvxCommand(ExecuteItemdataCommand, CanExecuteItemdataCommand);
            PortalGeniusJsonCommand = new MvxCommand(ExecutePortalGeniusJsonCommand);
            SaveJsonCommand = new MvxCommand(ExecuteSaveJsonCommand);
            CopyToClipboardCommand = new MvxCommand(CopyToClipboard);

            // The dialog opens on the metadata view, which matches the Json that assigning
            // PortalGeniusEntity fills in.
            MetadataCommandIsChecked = true;
            ItemdataCommandIsChecked = false;

            _dialogService = dialogService;
        }


        private void CopyToClipboard()
        {
           // Copies the text currently on screen, whichever view put it there.
           Clipboard.SetText(Json);
        }

        #endregion

        #region commands

        private void ExecuteSaveJsonCommand()
        {
            SaveFileDialogSettings settings = new SaveFileDialogSettings
            {
                AddExtension = true,
                FileName = GetFileName(),
                Filter = "Json file (*.json)|*.json",
                InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments)
            };

            // The chosen path is read back from settings.FileName once the dialog closes; nothing
            // is written unless the result is true.
            bool? result = _dialogService.ShowSaveFileDialog(this, settings);
            if (result.Value)
            {
                try
                {
                    File.WriteAllText(settings.FileName, GetContent());
                }
                catch (Exception e)
                {
                    // A failed write is logged and reported in a message box and goes no further,
                    // so the dialog stays open.
                    _log.Error(e);
                    _dialogService.ShowMessageBox(this, new MessageBoxSettings { Caption = "Error", MessageBoxText = "error saving the document", Icon = MessageBoxImage.Error });
                }
            }
        }

        private string GetContent()
        {
            // The flags are tested in order: metadata first, then item data, then the serialized
            // entity; if none is set the content is empty.
            if (MetadataCommandIsChecked)
                return _metadata;
            if (ItemdataCommandIsChecked)
                return _entity.Data;
            // These are the same settings the display uses, so a saved file matches what the
            // serialized view shows.
            return PAJsonCommandIsChecked ? JsonConvert.SerializeObject(_entity, _entitySerializerSettings) : string.Empty;
        }

        private string GetFileName()
        {
            string kind = "PortalGenius";
            // Later checks win. For a User with Id "42" and the metadata view checked, the result
            // is "User_42_metadata"; with the serialized view checked it stays "PortalGenius".
            kind = MetadataCommandIsChecked ? "metadata" : kind;
            kind = ItemdataCommandIsChecked ? "itemdata" : kind;
            return $"{_entity.EntityType}_{_entity.Id}_{kind}";
        }

        /// <summary>
        /// Show serialized JSON of entity
        /// </summary>
        private void ExecutePortalGeniusJsonCommand()
        {
            MetadataCommandIsChecked = false;
            ItemdataCommandIsChecked = false;
            PAJsonCommandIsChecked = true;

            Json = JsonConvert.SerializeObject(_entity, _entitySerializerSettings);
        }

        private bool CanExecuteItemdataCommand()
        {
            // The item-data button is disabled when the entity's Data is null or empty; the
            // PortalGeniusEntity setter asks for this to be checked again.
            return !string.IsNullOrEmpty(_entity.Data);
        }

        /// <summary>
        /// Shows the item data of the entity
        /// </summary> 
        private void ExecuteItemdataCommand()
        {
            MetadataCommandIsChecked = false;
            ItemdataCommandIsChecked = true;
            PAJsonCommandIsChecked = false;

            ShowOverlay = true;
            Json = _entity.Data;
            ShowOverlay = false;
        }

        /// <summary>
        /// Shows the item metadata from AGOL
        /// </summary>
        private void ExecuteMetadataCommand()
        {
            MetadataCommandIsChecked = true;
            ItemdataCommandIsChecked = false;
            PAJsonCommandIsChecked = false;

            Json = _metadata;
        }

        #endregion

        #region dialog

        /// <summary>
        /// Always true, so closing the dialog always reports success to the dialog service.
        /// </summary>
        public bool? DialogResult => true;

        public bool PAJsonCommandIsChecked
        {
            get => _PAJsonCommandIsChecked;
            set => SetProperty(ref _PAJsonCommandIsChecked, value);
        }

        public bool MetadataCommandIsChecked
        {
            get { return _metadataCommandIsChecked; }
            set => SetProperty(ref _metadataCommandIsChecked, value);
        }

        public bool ItemdataCommandIsChecked
        {
            get { return _itemdataCommandIsChecked; }
            set => SetProperty(ref _itemdataCommandIsChecked, value);
        }

        public bool ShowOverlay
        {
            get => _showOverlay;
            set => SetProperty(ref _showOverlay, value);
        }

        public PortalGeniusEntity PortalGeniusEntity
        {
            get => _entity;
            set
            {
                SetProperty(ref _entity, value);
                // A new entity may or may not carry Data, so the item-data command's enabled state
                // is re-evaluated here.
                ItemdataCommand.RaiseCanExecuteChanged();

                string title = string.Empty;
                // Each known type is cast to its subclass to get its display name and lookup key;
                // users are fetched by Username, items and groups by Id. Any other type leaves the
                // title empty and fetches nothing.
                switch (value.EntityType)
                {
                    case PortalGeniusEntityType.Item:
                        var item = value as PortalGeniusItem;
                        title = item.Title;
                        GetMetadata(PortalGeniusEntityType.Item, item.Id);
                        break;
                    case PortalGeniusEntityType.User:
                        var user = value as PortalGeniusUser;
                        title = user.Username;
                        GetMetadata(PortalGeniusEntityType.User, user.Username);
                        break;
                    case PortalGeniusEntityType.Group:
                        var group = value as PortalGeniusGroup;
                        title = group.Title;
                        GetMetadata(PortalGeniusEntityType.Group, group.Id);
                        break;
                }

                WindowTitle = title + " - " + value.Id;
                // If no title was found, the text starts with " - "; for example, an empty title
                // and Id "7" give " - 7", so the title falls back to "7".
                WindowTitle = WindowTitle.StartsWith(" - ") ? value.Id : WindowTitle;
            }
        }

        /// <summary>
        /// Gets the metadata from AGOL
        /// </summary>
        private void GetMetadata(PortalGeniusEntityType type, string id)
        {

            // A new portal client is built on every call from the project's portal type, address
            // and refresh token, plus the current access token, with "/sharing/rest" appended to
            // the portal address.
            var portal = new ArcGISPortal(new ArcGISPortalSettings
            {
                PortalType = Project.PortalType,
                PortalUri = new Uri($"{Project.PortalUri}/sharing/rest"),
                RefreshToken = Project.RefreshToken,
                AccessToken = AccessToken
            },
                new ArcGISDataRetrieverSettings { }
            );
            switch (type)
            {
                case PortalGeniusEntityType.Item:
                    // The portal returns the metadata as a string, which is kept as-is for both
                    // display and saving.
                    _metadata = portal.GetItem(id);
                    break;
                case PortalGeniusEntityType.User:
                    _metadata = portal.GetUser(id);
                    break;
                case PortalGeniusEntityType.Group:
                    _metadata = portal.GetGroup(id);
                    break;
                default:
                    _metadata = $"no metadata available for {type}";
                    break;
            }

            // Assigning an entity therefore puts its metadata on screen and replaces the previous
            // text.
            Json = _metadata;
        }

        /// <summary>
        /// This supplies the portal type, address and refresh token that GetMetadata uses to build
        /// the portal client.
        /// </summary>
        public PortalGeniusProject Project { get; set; }

        /// <summary>
        /// The token the portal is read with; like Project, it has to be assigned before PortalGeniusEntity.
        /// </summary>
        public string AccessToken { get; set; }

        #endregion

        #region "Properties"

        public bool DebugIsEnabled
        {
            get => _debugIsEnabled;
            set => SetProperty(ref _debugIsEnabled, value);
        }

        /// <summary>
        /// This is the text the window shows; each view command and GetMetadata set it, and
        /// SetProperty raises the change notification.
        /// </summary>
        public string Json
        {
            get => _json;

            set => SetProperty(ref _json, value);
        }

        /// <summary>
        /// This is set by the PortalGeniusEntity setter to the entity's title, or to its Id alone
        /// when there is no title.
        /// </summary>
        public string WindowTitle
        {
            get => _windowTitle;
            set => SetProperty(ref _windowTitle, value);
        }

        #endregion
    }
}
