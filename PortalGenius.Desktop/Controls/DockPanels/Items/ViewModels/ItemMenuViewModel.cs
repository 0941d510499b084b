/*
 * Context-menu view model for one portal item: each command either opens a browser view of the
 * item or exports it to a Word document. The constructor pairs every command with a guard, and
 * RaiseExecuteChangedForCommands re-runs those guards after a host sets Entity and Project. Most
 * guards defer to the base class's CanOpen. The action methods build URLs from Project.PortalUri
 * and the entity and hand them to OpenUrl; failed exports are logged and reported in a message
 * box.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using log4net;
using MvvmCross.Commands;
using MvvmDialogs;
using MvvmDialogs.FrameworkDialogs.FolderBrowser;
using MvvmDialogs.FrameworkDialogs.MessageBox;
using MvvmDialogs.FrameworkDialogs.SaveFile;
using gardaNix.PortalGenius.Domain;
using gardaNix.PortalGenius.Export.Word;

namespace gardaNix.PortalGenius.Desktop.Controls.DockPanels.Items.ViewModels
{
    internal class ItemMenuViewModel : EntityViewModel<PortalGeniusItem>
    {
        private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// While this is set, OpenServiceUrl and OpenItemInRestInterface return without opening
        /// anything.
        /// </summary>
        private bool _showIconRefreshTokenExpired = false;

        public ItemMenuViewModel()
        {
            OpenInMapViewerCommand = new MvxCommand(OpenInMapViewer, CanOpenInMapViewer);
            OpenServiceUrlCommand = new MvxCommand(OpenServiceUrl, CanOpenServiceUrl);
            OpenItemInRestInterfaceCommand = new MvxCommand(OpenItemInRestInterface, CanOpenItemInRestInterface);
            OpenDataCommand = new MvxCommand(OpenData, CanOpenData);
            ExportItemToDocumentCommand = new MvxCommand(ExportItemToDocument, CanExportItemToDocument);
        }

        private bool CanOpenItemInRestInterface()
        {
            // Only feature services qualify; a null Entity makes the comparison false, and that
            // false is what gets passed to CanOpen.
            return CanOpen(Entity?.Type == PortalGeniusItemType.FeatureService);
        }

        private bool CanOpenData()
        {
            List<PortalGeniusItemType> supportedItems = new List<PortalGeniusItemType>()
            {
                PortalGeniusItemType.FeatureService,
                PortalGeniusItemType.FeatureCollection,
                PortalGeniusItemType.FeatureCollection
            };

            // Entity is checked for null first, so the membership test never dereferences a
            // missing entity.
            return CanOpen(Entity != null && supportedItems.Contains(Entity.Type));
        }

        private bool CanOpenInMapViewer()
        {
            if (Entity == null)
            {
                return false;
            }

            // This check does not go through CanOpen, so it does not wait for a project to be
            // set.
            if (Entity.Type == PortalGeniusItemType.WebMap || Entity.Type == PortalGeniusItemType.FeatureService || Entity.Type == PortalGeniusItemType.SceneLayer ||
                Entity.Type == PortalGeniusItemType.WebScene || Entity.Type == PortalGeniusItemType.FeatureCollection)
            {
                return true;
            }

            return false;
        }

        public MvxCommand OpenServiceUrlCommand { get; }
        public MvxCommand OpenItemInRestInterfaceCommand { get; }
        public MvxCommand ExportItemToDocumentCommand { get; }
        public MvxCommand OpenInMapViewerCommand { get; }
        public MvxCommand OpenDataCommand { get; }

        public bool ShowIconRefreshTokenExpired
        {
            get { return _showIconRefreshTokenExpired; }
            set
            {
                SetProperty(ref _showIconRefreshTokenExpired, value);
            }
        }

        private void OpenServiceUrl()
        {
            if (ShowIconRefreshTokenExpired)
            {
                return;
            }

            OpenUrl(Entity.ServiceUrl);
        }

        private void OpenData()
        {
            // Builds the same item page address as CreateOpenInPortalUrl and passes "#data" to
            // OpenUrl along with it.
            string url = Project.PortalUri.AbsoluteUri + "/home/item.html?id=" + Entity.Id;
            OpenUrl(new Uri(url), false, "#data");
        }

        private void OpenInMapViewer()
        {
            // ArcGIS Online always uses the newer map viewer; any other portal type uses it only
            // when its known version is at least 10.9.1. Example: version 10.8.1, or a null
            // version, selects the classic webmap viewer URLs.
            Version map_viewer_v2_version = new Version(10, 9, 1);

            bool map_viewer_v2 = (Project.PortalType == PortalGenius.Domain.ArcGIS.ArcGISPortalType.ArcGISOnline) || 
                (Project.PortalVersion != null && Project.PortalVersion >= map_viewer_v2_version);

            string url = string.Empty;

            // Feature services and feature collections share the same layer URLs, and web maps are
            // passed as webmap. Scene layers and web scenes always use the scene viewer, whatever
            // the version check decided.
            switch (Entity.Type)
            {
                case PortalGeniusItemType.FeatureService: // service
                    if (map_viewer_v2)
                    {
                        url = $"{Project.PortalUri}/apps/mapviewer/index.html?layers={Entity.Id}";
                    }
                    else
                    {
                        url = $"{Project.PortalUri}/home/webmap/viewer.html?useExisting=1&layers={Entity.Id}";
                    }

                    break;

                case PortalGeniusItemType.WebMap: // webmap
                    if (map_viewer_v2)
                    {
                        url = $"{Project.PortalUri}/apps/mapviewer/index.html?webmap={Entity.Id}";
                    }
                    else
                    {
                        url = $"{Project.PortalUri}/home/webmap/viewer.html?webmap={Entity.Id}";
                    }

                    break;

                case PortalGeniusItemType.FeatureCollection: // Feature Collection Layer
                    if (map_viewer_v2)
                    {
                        url = $"{Project.PortalUri}/apps/mapviewer/index.html?layers={Entity.Id}";
                    }
                    else
                    {
                        url = $"{Project.PortalUri}/home/webmap/viewer.html?useExisting=1&layers={Entity.Id}";
                    }

                    break;

                case PortalGeniusItemType.SceneLayer: // webscene layer, make sure to open scenelayer
                    url = $"{Project.PortalUri}/home/webscene/viewer.html?layers={Entity.Id}";
                    break;

                case PortalGeniusItemType.WebScene: // webscene, make sure to open the webscene
                    url = $"{Project.PortalUri}/home/webscene/viewer.html?webscene={Entity.Id}";
                    break;
            }

            OpenUrl(new Uri(url), false, string.Empty);
        }

        private void OpenItemInRestInterface()
        {
            if (ShowIconRefreshTokenExpired)
            {
                return;
            }

            // make sure this opens the item in service admin mode
            string url = this.Entity.ServiceUrl.AbsoluteUri;
            // Switches the public REST path to the admin path: for example,
            // …/rest/services/Roads/FeatureServer becomes
            // …/rest/admin/services/Roads/FeatureServer. A URL without that segment is opened
            // unchanged.
            url = url.Replace("/rest/services/", "/rest/admin/services/");
            OpenUrl(new Uri(url));
        }

        private bool CanOpenServiceUrl()
        {
            // Enabled only when the item carries a service URL, since OpenServiceUrl opens that
            // URL directly.
            return CanOpen(Entity?.ServiceUrl != null);
        }

        private bool CanExportItemToDocument()
        {
            // Always enabled, which is why RaiseExecuteChangedForCommands does not refresh this
            // command.
            return true;
        }

        private void ExportItemToDocument()
        {
            // settings.FileName starts as the suggested name and is read again after a confirmed
            // dialog as the target path. The exporter receives a one-item list holding the current
            // entity, plus the portal address.
            SaveFileDialogSettings settings = new SaveFileDialogSettings();
            settings.AddExtension = true;
            settings.FileName = "Portal Genius export";
            settings.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            settings.Filter = "Word document (*.docx)|*.docx";

            if ((bool)_dialogService.ShowSaveFileDialog(this, settings))
            {
                try
                {
                    // Any exception from building or saving the document is caught, logged and
                    // shown to the user instead of escaping the command.
                    WordExporter exporter = new WordExporter(settings.FileName, new List<PortalGeniusItem>() { Entity }, Project.PortalUri.AbsoluteUri);
                    exporter.CreateAndSaveDocument();
                }
                catch (Exception ex)
                {
                    HandleError(ex);
                }
            }
        }

        /// <summary>
        /// Logs the full exception but shows the user only a generic message, so the details stay
        /// in the log.
        /// </summary>
        private void HandleError(Exception e)
        {
            _log.Error(e);
            var settings = new MessageBoxSettings()
            {
                Caption = "Error",
                MessageBoxText = $"error saving the document",
                Icon = MessageBoxImage.Error
            };

            _dialogService.ShowMessageBox(this, settings);
        }

        /// <summary>
        /// Hosts call this after setting Entity and Project, as GroupMenu does for its view model,
        /// so that bound menu entries re-query their guards.
        /// </summary>
        internal override void RaiseExecuteChangedForCommands()
        {
            OpenItemInRestInterfaceCommand.RaiseCanExecuteChanged();
            OpenServiceUrlCommand.RaiseCanExecuteChanged();
            OpenDataCommand.RaiseCanExecuteChanged();
            OpenInMapViewerCommand.RaiseCanExecuteChanged();
        }

        protected override string CreateOpenInPortalUrl()
        {
            // The open-in-portal link is the portal address followed by /home/item.html?id= and
            // the item id.
            return Project.PortalUri.AbsoluteUri + "/home/item.html?id=" + Entity.Id;
        }
    }
}
