/*
 * Stores, removes and rebuilds one project's portal content snapshot in the local database through
 * a shared IPortalGeniusLocalDatabase context. AddContent saves the content row first and reads it
 * back to learn its generated Id. It then stamps that Id, or the project id for fields, onto child
 * rows such as items, users, folders, groups, tags, relationships, layers, tables, webhooks and
 * attachments, and saves them in a second SaveChanges. DeleteContent removes those child rows by
 * the same keys and then the content row. LoadContent reverses AddContent by querying each child
 * table by content Id, grouping rows by parent key and attaching them back to their items, users
 * and groups.
 */
using MvvmCross;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using log4net;
using Microsoft.EntityFrameworkCore;
using gardaNix.PortalGenius.Domain;
using gardaNix.PortalGenius.Database.Domain;
using gardaNix.PortalGenius.Database;

namespace gardaNix.PortalGenius.DataServices
{
    /// <summary>
    /// Every operation is scoped to the single project id given at construction, so one instance
    /// handles exactly one project's content.
    /// </summary>
    public class LocalDatabaseEntitiesService
    {
        #region private variable
        /// <summary>
        /// Resolved once from the MvvmCross IoC container and reused by every method, so all calls
        /// share one change tracker.
        /// </summary>
        private readonly IPortalGeniusLocalDatabase _context;
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Selects the content row by DatabaseProjectId and is written onto fields as ProjectId,
        /// which DeleteContent later uses to find them.
        /// </summary>
        private readonly int _projectId;
        #endregion

        #region constructor

        public LocalDatabaseEntitiesService(int projectId)
        {
            // Resolution happens here, so the IoC container must already have
            // IPortalGeniusLocalDatabase registered when this service is built.
            _context = Mvx.IoCProvider.Resolve<IPortalGeniusLocalDatabase>();
            _projectId = projectId;
        }
        #endregion
        #region public methods

        public void AddContent(DatabaseProjectContent content)
        {
            // Ties the new content row to this service's project; LoadContentOnlyById relies on
            // this value to find the row again after the first save.
            content.DatabaseProjectId = _projectId;

            _context.ClearTrackedEntities();

            content.LastSyncDateTime = DateTime.Now;
            _context.PortalContents.Add(content);

            try
            {
                // This first save exists only so the content row receives its database Id; the
                // child rows below need that Id as ProjectContentsId.
                _context.SaveChanges();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }

            // Reads back the row just saved; its Id becomes the ProjectContentsId of every child
            // row added from here on.
            var databaseContent = LoadContentOnlyById();
            content.Items.ForEach(x => x.ProjectContentsId = databaseContent.Id);
            _context.PortalGeniusItem.AddRange(content.Items);

            content.Users.ForEach(x => x.ProjectContentsId = databaseContent.Id);
            // Users are encrypted before they are added and saved, and decrypted again at the very
            // end; if the second SaveChanges throws, the Decrypt call is never reached and the
            // caller's user objects stay encrypted.
            content.Users.ForEach(x => x.Encrypt());
            foreach (var user in content.Users)
            {
                var noEntityId = string.IsNullOrEmpty(user.EntityId);
                var noUsername = string.IsNullOrEmpty(user.Username);
                // A user with neither id nor name is logged and its folders are skipped, but the
                // user itself is still in content.Users and is added further down.
                if (noEntityId && noUsername)
                {
                    _log.Error("user has no username and no entityid");
                    continue;
                }

                // Fallback key: a user with EntityId empty and Username "user1" gets EntityId
                // "user1", so its folders below receive "user1" as UserId.
                if (noEntityId && !noUsername)
                {
                    _log.Warn("user entityid will be set to username");
                    user.EntityId = user.Username;
                }

                user.Folders.ForEach(x =>
                {
                    x.ProjectContentsId = databaseContent.Id;
                    // Folders point to their user by EntityId; LoadContent groups folders by
                    // UserId and matches that key back to a user's EntityId.
                    x.UserId = user.EntityId;
                });
                _context.PortalGeniusUserFolders.AddRange(user.Folders);
            }
            _context.PortalGeniusUser.AddRange(content.Users);

            content.Groups.ForEach(x => x.ProjectContentsId = databaseContent.Id);
            foreach (var group in content.Groups)
            {
                // Group items carry the owning group's EntityId, which LoadContent uses as the
                // grouping key to reattach them.
                group.Items.ForEach(x => x.GroupId = group.EntityId);
                group.Items.ForEach(x => x.ProjectContentsId = databaseContent.Id);
                _context.PortalGeniusGroupItems.AddRange(group.Items);

                group.Tags.ForEach(x =>
                {
                    // Tags are stored as separate DatabaseTag rows marked with EntityType Group;
                    // LoadContent filters on this type to keep group tags apart from item tags
                    // that share the same table.
                    _context.PortalGeniusTag.Add(new DatabaseTag
                    {
                        EntityId = group.EntityId,
                        ProjectContentsId = databaseContent.Id,
                        Tag = x,
                        EntityType = PortalGeniusEntityType.Group
                    });
                });
            }
            // Members are linked in a second pass over the groups, using the same group EntityId
            // key as the group items above.
            foreach (var group in content.Groups)
            {
                group.Members.ForEach(x => x.GroupId = group.EntityId);
                group.Members.ForEach(x => x.ProjectContentsId = databaseContent.Id);
                _context.PortalGeniusGroupUsers.AddRange(group.Members);
            }
            _context.PortalGeniusGroup.AddRange(content.Groups);

            // Item tags are saved with EntityType Item, mirroring the group tags above, one row
            // per tag string.
            foreach (var itemWithTag in content.Items.Where(x => x.Tags.Any()))
            {
                itemWithTag.Tags.ForEach(x =>
                {
                    _context.PortalGeniusTag.Add(new DatabaseTag
                    {
                        EntityId = itemWithTag.EntityId,
                        ProjectContentsId = databaseContent.Id,
                        Tag = x,
                        EntityType = PortalGeniusEntityType.Item
                    });
                });
            }

            //add item relationships
            var relationships = content.Items.Where(x => x.Relationships.Count > 0).SelectMany(x => x.Relationships).ToList();
            relationships.ForEach(x => x.ProjectContentsId = databaseContent.Id);
            _context.PortalGeniusEntityRelationships.AddRange(relationships);

            // Group relationships go into the same table as item relationships; on load,
            // relationships are matched by FromEntityId against items only, and any with no
            // matching item is logged and skipped.
            relationships = content.Groups.Where(x => x.Relationships.Count > 0).SelectMany(x => x.Relationships).ToList();
            relationships.ForEach(x => x.ProjectContentsId = databaseContent.Id);
            _context.PortalGeniusEntityRelationships.AddRange(relationships);

            var serviceLayers = content.Items.Where(x => x.Layers.Count > 0).SelectMany(x => x.Layers).ToList();
            serviceLayers.ForEach(x =>
            {
                x.ProjectContentsId = databaseContent.Id;
                x.Fields.ForEach(y =>
                {
                    // Fields are keyed by project id instead of content Id, which is why
                    // DeleteContent removes fields with ProjectId == _projectId.
                    y.ProjectId = _projectId;
                });
                _context.DatabaseServiceItemFields.AddRange(x.Fields);
            });
            _context.PortalGeniusServiceLayers.AddRange(serviceLayers);

            // Tables follow the same pattern as layers: content Id on the table, project id on
            // each of its fields.
            var tables = content.Items.Where(x => x.Tables.Count > 0).SelectMany(x => x.Tables).ToList();
            tables.ForEach(x =>
            {
                x.ProjectContentsId = databaseContent.Id;
                x.Fields.ForEach(y =>
                {
                    y.ProjectId = _projectId;
                });
                _context.DatabaseServiceItemFields.AddRange(x.Fields);
            });
            _context.PortalGeniusServiceTables.AddRange(tables);

            content.Items.Where(x => x.WebHooks.Count > 0).ForEach(x =>
            {
                x.WebHooks.ForEach(y =>
                {
                    y.ProjectContentsId = databaseContent.Id;
                    // Webhooks reference their item by EntityId; LoadContent groups them by ItemId
                    // and assigns the list to the matching item.
                    y.ItemId = x.EntityId;
                    _context.PortalGeniusWebHooks.Add(y);
                });
            });

            // Only items reporting AttachmentsCount > 0 are scanned, and for those, attachments of
            // both layers and tables are saved.
            content.Items.Where(x => x.AttachmentsCount > 0).ForEach(x =>
            {
                x.Layers.ForEach(y => y.Attachments.ForEach(z =>
                {
                    z.ProjectContentsId = databaseContent.Id;
                    z.ItemId = x.EntityId;
                    // LayerOfTableId holds either a layer's LayerId or, below, a table's TableId,
                    // so the column alone does not tell which kind of parent it came from.
                    z.LayerOfTableId = y.LayerId;

                    _context.PortalGeniusAttachments.Add(z);
                }));
                x.Tables.ForEach(y => y.Attachments.ForEach(z =>
                {
                    z.ProjectContentsId = databaseContent.Id;
                    z.ItemId = x.EntityId;
                    z.LayerOfTableId = y.TableId;

                    _context.PortalGeniusAttachments.Add(z);
                }));
            });

            _context.Projects.FromSqlRaw("VACUUM", Array.Empty<object>());

            try
            {
                _context.SaveChanges();
                // ReIndexAndVacuum runs only after the second save succeeds; a failed save skips
                // it and rethrows.
                _context.ReIndexAndVacuum();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }

            content.Users.ForEach(x => x.Decrypt());
        }

        /// <summary>
        /// Removes everything AddContent wrote for this project, and does nothing if no content row
        /// exists.
        /// </summary>
        public void DeleteContent()
        {
            _context.ClearTrackedEntities();
            var content = LoadContentOnlyById();
            if (content == null)
                return;

            // Each query filters by the content row's Id, matching the ProjectContentsId that
            // AddContent assigned to every child row.
            var itemsToDelete = _context.PortalGeniusItem.Where(x => x.ProjectContentsId == content.Id);
            var usersToDelete = _context.PortalGeniusUser.Where(x => x.ProjectContentsId == content.Id);
            var usersFolderToDelete = _context.PortalGeniusUserFolders.Where(x => x.ProjectContentsId == content.Id);
            var groupsToDelete = _context.PortalGeniusGroup.Where(x => x.ProjectContentsId == content.Id);
            var groupItemToDelete = _context.PortalGeniusGroupItems.Where(x => x.ProjectContentsId == content.Id);
            var groupUserToDelete = _context.PortalGeniusGroupUsers.Where(x => x.ProjectContentsId == content.Id);
            var relationshipsToDelete = _context.PortalGeniusEntityRelationships.Where(x => x.ProjectContentsId == content.Id);
            var serviceLayersToDelete = _context.PortalGeniusServiceLayers.Where(x => x.ProjectContentsId == content.Id);
            var serviceTablesToDelete = _context.PortalGeniusServiceTables.Where(x => x.ProjectContentsId == content.Id);
            var tagsToDelete = _context.PortalGeniusTag.Where(x => x.ProjectContentsId == content.Id);
            var fieldsToDelete = _context.DatabaseServiceItemFields.Where(x => x.ProjectId == _projectId);
            var webHooksToDelete = _context.PortalGeniusWebHooks.Where(x => x.ProjectContentsId == content.Id);
            var attachmentsToDelete = _context.PortalGeniusAttachments.Where(x => x.ProjectContentsId == content.Id);

            // RemoveRange enumerates each query and marks the rows for deletion; nothing is
            // deleted until the SaveChanges below, so all removals commit together.
            _context.RemoveRange(itemsToDelete);
            _context.RemoveRange(usersToDelete);
            _context.RemoveRange(usersFolderToDelete);
            _context.RemoveRange(groupsToDelete);
            _context.RemoveRange(groupItemToDelete);
            _context.RemoveRange(groupUserToDelete);
            _context.RemoveRange(relationshipsToDelete);
            _context.RemoveRange(serviceLayersToDelete);
            _context.RemoveRange(serviceTablesToDelete);
            _context.RemoveRange(tagsToDelete);
            _context.RemoveRange(fieldsToDelete);
            _context.RemoveRange(webHooksToDelete);
            _context.RemoveRange(attachmentsToDelete);

            // The content row itself is marked last, after every child query has already been
            // built from its Id.
            _context.Remove(content);

            _context.Projects.FromSqlRaw("VACUUM", Array.Empty<object>());

            try
            {
                _context.SaveChanges();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }
        }

        
        #endregion
        #region private methods

        /// <summary>
        /// Returns the first content row whose DatabaseProjectId equals this service's project id,
        /// or null when there is none.
        /// </summary>
        private DatabaseProjectContent LoadContentOnlyById()
        {
            return _context.PortalContents.FirstOrDefault(x => x.DatabaseProjectId == _projectId);
        }
        /// <summary>
        /// Rebuilds the full object graph saved by AddContent; returns null when the project has no
        /// content row. Each phase is wrapped in "[time]" start and end log lines so the log shows
        /// how long each table takes.
        /// </summary>
        public async Task<DatabaseProjectContent> LoadContent(bool onlyId)
        {

            _log.Info("[time] start LoadContent");

            _context.ClearTrackedEntities();

            _log.Info("[time] start LoadContent - get portal contents");

            var content = _context.PortalContents.FirstOrDefault(x => x.DatabaseProjectId == _projectId);

            _log.Info("[time] end LoadContent - get portal contents");

            if (content == null)
                return null;


            _log.Info("[time] start LoadContent - get items");
            // Items are loaded first because the later phases attach relationships, layers,
            // tables, tags and webhooks to them by EntityId.
            content.Items.AddRange(await _context.PortalGeniusItem.AsQueryable().Where(x => x.ProjectContentsId == content.Id).ToListAsync());            

            _log.Info("[time] end LoadContent - get items");


            _log.Info("[time] start LoadContent - get users");

            var dbUsers = _context.PortalGeniusUser.Where(x => x.ProjectContentsId == content.Id);

            // Folder rows are read into memory, then grouped by UserId so each group can be
            // assigned whole to one user.
            var folders =
                _context.PortalGeniusUserFolders.Where(x => x.ProjectContentsId == content.Id).ToList()
                    .GroupBy(x => x.UserId);

            // Decrypt pairs with the Encrypt call AddContent makes before saving users.
            dbUsers.ForEach(x => x.Decrypt());

            foreach (var groupedFolder in folders)
            {
                // First throws InvalidOperationException when a folder group's UserId matches no
                // user, so a folder without its user aborts the whole load.
                dbUsers.First(x => x.EntityId.Equals(groupedFolder.Key)).Folders =
                    groupedFolder.ToList();
            }

            content.Users.AddRange(dbUsers);

            _log.Info("[time] end LoadContent - get users");

            _log.Info("[time] start LoadContent - get groups");

            var dbGroups = _context.PortalGeniusGroup.Where(x => x.ProjectContentsId == content.Id);

            var groupItems =
                _context.PortalGeniusGroupItems.Where(x => x.ProjectContentsId == content.Id).ToList().GroupBy(
                    x => x.GroupId);

            foreach (var groupItem in groupItems)
            {
                // As with folders, First throws if a group item references a GroupId with no
                // matching group.
                dbGroups.First(x => x.EntityId.Equals(groupItem.Key)).Items =
                    groupItem.ToList();
            }

            var groupItemtags =
                await _context.PortalGeniusTag.AsQueryable().Where(x =>
                    x.ProjectContentsId == content.Id && x.EntityType == PortalGeniusEntityType.Group).ToListAsync();

            var groupsWithTag = groupItemtags.GroupBy(x => x.EntityId);

            foreach (var groupItemtag in groupsWithTag)
            {
                // Unlike items and members, tags for an unknown group are silently ignored because
                // FirstOrDefault returns null.
                var group = dbGroups.FirstOrDefault(x => x.EntityId.Equals(groupItemtag.Key));

                if (group != null)
                    group.Tags = groupItemtag.Select(x => x.Tag).ToList();
            }

            var groupUsers =
                _context.PortalGeniusGroupUsers.Where(x => x.ProjectContentsId == content.Id).ToList().GroupBy(
                    x => x.GroupId);

            foreach (var groupUser in groupUsers)
            {
                // Members are assigned the same way as group items, so an unmatched GroupId also
                // throws here.
                dbGroups.First(x => x.EntityId.Equals(groupUser.Key)).Members =
                    groupUser.ToList();
            }



            content.Groups.AddRange(dbGroups);

            _log.Info("[time] end LoadContent - get groups");

            _log.Info("[time] start LoadContent - get relationships");

            var relationships = await _context.PortalGeniusEntityRelationships.AsQueryable().Where(x=>x.ProjectContentsId == content.Id).ToListAsync();

            // Relationships are keyed by their source entity; only relationships whose
            // FromEntityId matches a loaded item are attached.
            foreach (var relationship in relationships.GroupBy(x => x.FromEntityId))
            {
                var itemEntity = content.Items.FirstOrDefault(x => x.EntityId.Equals(relationship.Key));
                if (itemEntity==null)
                {
                    _log.Warn($"{relationship.Key} not found, item is null");
                }

                itemEntity?.Relationships.AddRange(relationship);
            }

            _log.Info("[time] end LoadContent - get relationships");

            _log.Info("[time] start LoadContent - get service layers");

            var serviceLayer =
                _context.PortalGeniusServiceLayers.Where(x => x.ProjectContentsId == content.Id).ToList().GroupBy(
                    x => x.ItemId);

            foreach (var layers in serviceLayer)
            {
                // Layers with an ItemId that matches no item make First throw and abort the load.
                content.Items.First(x => x.EntityId.Equals(layers.Key)).Layers.AddRange(layers);
            }

            _log.Info("[time] end LoadContent - get service layers");

            _log.Info("[time] start LoadContent - get service tables");

            var serviceTable =
                _context.PortalGeniusServiceTables.Where(x => x.ProjectContentsId == content.Id).ToList().GroupBy(
                    x => x.ItemId);

            foreach (var tables in serviceTable)
            {
                // Tables are attached with the same rule as layers, including the exception for an
                // unmatched ItemId.
                content.Items.First(x => x.EntityId.Equals(tables.Key)).Tables.AddRange(tables);
            }
            _log.Info("[time] end LoadContent - get service tables");

            _log.Info("[time] start LoadContent - get tags");

            var portalTags =
                await _context.PortalGeniusTag.AsQueryable().Where(x =>
                    x.ProjectContentsId == content.Id && x.EntityType == PortalGeniusEntityType.Item).ToListAsync();

            // Only tags typed as Item are handled here; a tag whose EntityId matches no item is
            // skipped.
            foreach (var groupedTag in portalTags.GroupBy(x => x.EntityId))
            {
                var item = content.Items.FirstOrDefault(x => x.EntityId.Equals(groupedTag.Key));

                if (item != null)
                {
                    item.Tags = groupedTag.Select(x => x.Tag).ToList();
                }
            }

            _log.Info("[time] end LoadContent - get tags");

            _log.Info("[time] start LoadContent - get webhooks");

            var webHooks =
                _context.PortalGeniusWebHooks.Where(x => x.ProjectContentsId == content.Id).ToList().GroupBy(
                    x => x.ItemId);

            foreach (var webhook in webHooks)
            {
                // WebHooks is replaced with the grouped list rather than appended to, unlike
                // Layers and Tables.
                content.Items.First(x => x.EntityId.Equals(webhook.Key)).WebHooks = webhook.ToList();
            }

            _log.Info("[time] end LoadContent - get webhooks");

            // First throws if no project row has this id; the ArcGisPortal navigation is included
            // so its Id can be read without a further lookup.
            var portal = _context.Projects.Include(x => x.ArcGisPortal).First(x => x.Id == _projectId).ArcGisPortal;

            var portalCategories = _context.Categories.Where(x => x.PortalId == portal.Id);

            // Categories are reduced to their names and sorted alphabetically; a portal with no
            // categories yields an empty list.
            content.Categories = portalCategories.Select(x => x.Name).OrderBy(x=>x).ToList();

            _log.Info("[time] end LoadContent");

            return content;
        }

        #endregion
    }
}
