/*
 * Loads one project's content from an ArcGIS portal, optionally updates it, and hands it back to
 * the project service. The constructor turns the project into portal and retrieval settings.
 * LoadDataFromPortal fills the shared content field, PerformAnalysis may replace it, and
 * SaveDataToTheDatabase stores it on the project, so the methods are meant to run in that order.
 */
using System;
using System.Threading.Tasks;
using gardaNix.PortalGenius.ArcGIS;
using gardaNix.PortalGenius.Content;
using gardaNix.PortalGenius.Database.Domain;
using gardaNix.PortalGenius.DataServices;
using gardaNix.PortalGenius.Domain;

namespace gardaNix.PortalGenius.Project
{
    public class ProjectDataLoader
    {
        private DatabaseProjectContent _databaseContent = null!;
        private readonly ArcGISPortalSettings _portalSettings;
        private readonly ArcGISDataRetrieverSettings _dataRetrieverSettings;
        private DatabaseProject _project;

        /// <summary>
        /// Counts a load as successful only when content exists and its oldest date differs from
        /// DateTime.MinValue.
        /// </summary>
        public bool Succes => _databaseContent != null && _databaseContent.OldestDateTime != DateTime.MinValue;
        public string ErrorMessage { get; } = null!;
        public DateTime OldestEntityDateTime => _databaseContent.OldestDateTime;

        public ProjectDataLoader(DatabaseProject project)
        {
            _project = project;

            _portalSettings = new ArcGISPortalSettings
            {
                Anonymous = project.IsAnonymousLogin, 
                PortalType = project.ArcGisPortal.ArcGISPortalType, 
                PortalUri = project.ArcGisPortal.PortalUri,
                RefreshToken = project.RefreshToken,
                AccessToken = project.AccessToken,
                PortalVersion = project.ArcGisPortal.Version
            };

            _dataRetrieverSettings = new ArcGISDataRetrieverSettings
            {
                ProjectId = project.Id, 
                FirstTimeLoad = project.LastLogin.Equals(PortalGeniusProject.DefaultLoginDate),  
                OldestPortalGeniusEntityDateTime = project.OldestPortalGeniusEntityDateTime,
                LastTimeSyncDate = project.LastLogin,
                RefreshData = project.AlwaysSyncOnOpenProject,
            };
        }

        public async Task LoadDataFromPortal()
        {
            _databaseContent = await new ArcGISDataRetriever()
                .GetData(_portalSettings, _dataRetrieverSettings);
        }
        
        public async Task PerformAnalysis()
        {
            // Skips analysis when LoadDataFromPortal has not filled the content yet.
            if (_databaseContent == null)
            {
                return;
            }

            // Unmodified content stays as loaded; modified content is replaced by the updater's
            // result.
            if (_databaseContent.DataIsModified)
            {
                _databaseContent = await new ContentUpdater(_databaseContent, _portalSettings)
                    .UpdateData();
            }
        }

        public async Task SaveDataToTheDatabase(IProjectService database)
        {
            _project.Data = _databaseContent;
            database.UpdateProject(_project);
        }
    }
}
