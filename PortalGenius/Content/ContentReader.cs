/*
 * Loads a project through the project service and its locally stored content, then converts that
 * content into a PortalGeniusProject. Portal type, tokens, sync flags, notifications and
 * categories are filled in from the project record and the loaded data. If the local content comes
 * back null, an error is logged and ReadData returns null instead of a project, so callers must
 * check for null. CreateNotifications turns the sync setting, refresh-token expiry and anonymous
 * login into the notices shown to the user.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Threading.Tasks;
using gardaNix.PortalGenius.Content.Conversion;
using gardaNix.PortalGenius.DataServices;
using gardaNix.PortalGenius.Domain;
using gardaNix.PortalGenius.Library.Services;

namespace gardaNix.PortalGenius.Content;

public class ContentReader
{
    #region Interface

    [SuppressMessage("Usage", "VSTHRD110:Prüfen Sie Methodenaufrufergebnisse", Justification = "<no async call>")]
    [SuppressMessage("Usage", "VSTHRD200:Asynchrone Methode als \"Async\" benennen", Justification = "<web call>")]
    public async Task<PortalGeniusProject> ReadData(int projectId)
    {
        var project = _projectService.LoadProject(projectId);
        var pgProject = project.ToPGEntity();

        var localEntities = new LocalDatabaseEntitiesService(projectId);

        // The lambda assigns to the captured pgProject, so the value returned below includes
        // everything set here, including the null set on failure.
        await Task.Run(async () =>
        {
            var dbData = await localEntities.LoadContent(false);

            if (dbData == null)
            {
                _log.Error($"data coming from ArcGIS Online/Enterprise or the database is invalid (null)");
                // Clearing the captured variable is what makes ReadData return null; the return
                // only leaves the lambda.
                pgProject = null;
                return;
            }

            var converter = new DatabasePortalGeniusEntitiesConverter(dbData);
            pgProject.Data = await converter.ConvertToPortalGeniusContent();

            pgProject.PortalType = project.ArcGisPortal.ArcGISPortalType;
            // The access token is not passed on, while the stored refresh token is decrypted
            // before it is handed out.
            pgProject.AccessToken = null;
            pgProject.RefreshToken = EncryptionHelper.DecryptString(project.RefreshToken);
            // Manual syncing is offered only when the project is not set to sync every time it is
            // opened.
            pgProject.CanSyncDataManually = !project.AlwaysSyncOnOpenProject;
            pgProject.RefreshTokenIsExpired = project.RefreshTokenExpired;
            pgProject.Notifications = CreateNotifications(dbData.LastSyncDateTime, project.AlwaysSyncOnOpenProject, project.RefreshTokenExpired, project.IsAnonymousLogin);
            pgProject.Categories = dbData.Categories;
        });

        return pgProject;
    }

    #endregion Interface

    #region Private Members

    private readonly IProjectService _projectService;
    private readonly IPortalDataService _portalDataService;
    private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    public ContentReader(IProjectService projectService, IPortalDataService portalDataService)
    {
        _projectService = projectService;
        _portalDataService = portalDataService;
    }

    /// <summary>
    /// Always-synced projects get no sync or token notice, even when the token has expired.
    /// Example: alwaysSynced false, refreshTokenExpired true and anonymousLogin true give three
    /// notices. alwaysSynced true and anonymousLogin false give an empty list.
    /// </summary>
    private List<Notification> CreateNotifications(DateTime syncDate, bool alwaysSynced, bool refreshTokenExpired, bool anonymousLogin)
    {
        var result = new List<Notification>();

        if (!alwaysSynced)
        {
            // TimeSpan.Days counts whole days and drops the remainder, so a sync 36 hours ago
            // reports 1 day.
            var daysSinceSync = (DateTime.Now - syncDate).Days;

            result.Add(new Notification
            {
                Type = NotificationType.MissingInformation,
                Message = $"the data of the portal is not synced due to the project settings, the latest synchronisation date is {syncDate}, that is {daysSinceSync} days ago",
            });

            if (refreshTokenExpired)
            {
                result.Add(new Notification
                {
                    Type = NotificationType.MissingInformation,
                    Message = $"next time during synchronisation user credentials needs to be entered again, refresh token is expired",
                });
            }
        }

        if (anonymousLogin)
        {
            result.Add(new Notification
            {
                Type = NotificationType.MissingInformation,
                Message = $"only publicly shared data of the portal is analyzed due to anonymous login",
            });
        }

        return result;
    }

    #endregion Private Members
}
