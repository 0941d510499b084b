/*
 * Holds the users, items and groups read from a portal and decides which users count as changed
 * since a given last-login time by comparing their folders with the folder rows kept in the local
 * database. SetDatabaseAndProjectId must run before the user check, because the folder comparisons
 * query the stored database field, which stays null until then. A user is flagged when its own
 * timestamps are recent or when any folder check reports a rename, a removal or an addition.
 */
using gardaNix.PortalGenius.ArcGIS.Domain;
using gardaNix.PortalGenius.Database;

namespace gardaNix.PortalGenius.ArcGIS;

public class ArcGISPortalContent
{
    private IPortalGeniusLocalDatabase _database;
    private int _projectId;

    public ArcGISPortalContent()
    {
        Items = new List<ArcGISItem>();
        Users = new List<ArcGISUser>();
        Groups = new List<ArcGISGroup>();
    }

    internal List<ArcGISUser> Users { get; set; }

    internal List<ArcGISItem> Items { get; set; }

    internal List<ArcGISGroup> Groups { get; set; }

    internal PortalInformation PortalInformation { get; set; }

    public List<string> DeletedEntities { get; set; }

    /// <summary>
    /// Null-conditional counts make a null list count as empty, so this is false when all three
    /// lists are null or empty.
    /// </summary>
    internal bool ContainsDataForDatabase => Users?.Count > 0 || Items?.Count > 0 || Groups?.Count > 0;

    internal bool DataIsModified { get; set; }

    internal void CheckIfUsersAreChangedByChangingFolderInformation(DateTime lastTimeLoginDateTime)
    {
        foreach (var user in Users)
        {
            // A user modified on or after the last login is flagged at once, which skips all three
            // folder checks and their database queries.
            var modified = Extensions.TimeStampAsDateTime(user.Modified);
            if (modified >= lastTimeLoginDateTime)
            {
                user.IsModified = true;
                continue;
            }

            // All three checks run before being combined, so each user that reaches here costs the
            // database queries of both folder comparisons.
            var changedFolders = CheckForChangedFolders(user);
            var deletedFolders = CheckForDeletedFolders(user);
            var newFolders = CheckForNewFolders(lastTimeLoginDateTime, user);

            if (changedFolders || deletedFolders || newFolders)
            {
                user.IsModified = true;
            }

        }
    }

    /// <summary>
    /// Flags folder ids stored locally for this user that the portal no longer lists, for example
    /// stored {a, b} and portal {a} leaves b, giving true.
    /// </summary>
    private bool CheckForDeletedFolders(ArcGISUser user)
    {
        // A user whose folder list is null never counts as having deleted folders, even if folders
        // are stored for them.
        if (user.Folders == null)
            return false;

        var usersFolders = (from x in _database.PortalGeniusUserFolders where x.UserId.Equals(user.Id) select x.FolderId).ToList();
        var portalUserFolders = (user.Folders.Select(x => x.Id));
        return usersFolders.Except(portalUserFolders).Any();
    }

    private bool CheckForChangedFolders(ArcGISUser user)
    {
        if (user.Folders == null)
            return false;

        foreach (var folder in user.Folders)
        {
            // The lookup matches on folder id alone, and folders with no stored row are skipped
            // here because new folders are handled by CheckForNewFolders.
            var projectFolder = (from x in _database.PortalGeniusUserFolders where x.FolderId.Equals(folder.Id) select x).FirstOrDefault();
            // The title comparison is exact and case-sensitive, so a change only in letter case
            // counts as a rename.
            if (projectFolder != null && !folder.Title.Equals(projectFolder.Title))
                return true;
        }

        return false;
    }

    private bool CheckForNewFolders(DateTime lastTimeLoginDateTime, ArcGISUser user)
    {
        var createdDatetime = Extensions.TimeStampAsDateTime(user.Created);
        var modifiedDatetime = Extensions.TimeStampAsDateTime(user.Modified);
        // True when the user was created or modified on or after the last login, or when the user
        // reports a folder created since then.
        if (createdDatetime >= lastTimeLoginDateTime ||
            modifiedDatetime >= lastTimeLoginDateTime ||
            user.HasCreatedNewFolders(lastTimeLoginDateTime))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Adds only items whose Id is not already in Items and keeps existing entries unchanged; a
    /// repeated Id within changedItems is added once, because the first copy is already in the list
    /// when the second is checked.
    /// </summary>
    internal void SetChangedItemsByFolder(List<ArcGISItem> changedItems)
    {
        foreach (var item in changedItems)
        {
            var portalItem = Items.FirstOrDefault(x => x.Id.Equals(item.Id));
            if (portalItem == null)
            {
                Items.Add(item);
            }
        }
    }

    [Obsolete("11-09-2021 is nog niet in gebruik", true)]
    internal void SetChangedItemsByAccess(List<ArcGISItem> changedItems)
    {
    }

    internal void SetDatabaseAndProjectId(IPortalGeniusLocalDatabase database, int projectId)
    {
        _database = database;
        _projectId = projectId;
    }

    [Obsolete("11-09-2021 is nog niet in gebruik", true)]
    internal void SetChangedGroupsByContent(List<ArcGISGroup> changedGroups)
    {
    }

    [Obsolete("11-09-2021 is nog niet in gebruik", true)]
    internal void CheckIsUsersAreChangedByMemberships()
    {
    }
}
