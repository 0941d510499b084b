/*
 * Turns a project's database content (users with folders, items, groups, memberships and
 * relationships) into one linked PortalGenius content graph, logging a timed start and end for
 * each stage. Users and folders are built first, then items, which look up their owner and folder
 * among them, then groups, which look up their owner, items and members among those. Follow-up
 * passes fill derived flags on items and users, then resolve item and group relationships against
 * the finished item and group lists. Lastly a simplified item list and a sorted, de-duplicated tag
 * list are built from the result.
 */
using System.Reflection;
using gardaNix.PortalGenius.Database.Domain;
using gardaNix.PortalGenius.Domain;
using log4net;
using gardaNix.PortalGenius.ArcGIS;

namespace gardaNix.PortalGenius.Content.Conversion
{
    internal class DatabasePortalGeniusEntitiesConverter
    {
        /// <summary>
        /// Source snapshot that every pass reads; when it is null, conversion stops at once and
        /// yields an empty content object.
        /// </summary>
        private readonly DatabaseProjectContent _contentFromDatabase;

        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Only stores the snapshot; the work happens in ConvertToPortalGeniusContent.
        /// </summary>
        public DatabasePortalGeniusEntitiesConverter(DatabaseProjectContent contentFromDatabase)
        {

            _contentFromDatabase = contentFromDatabase;
        }

        public async Task<PortalGeniusPortalContent> ConvertToPortalGeniusContent()
        {
            _log.Info("[time] start ConvertToPortalGeniusContent");
            PortalGeniusPortalContent pgContent = new PortalGeniusPortalContent();
            // Flat list of every converted folder across all users, filled by AssignFoldersToUsers
            // and then read by ConvertItems to link items to folders by id.
            List<PortalGeniusUserFolder> folders = new List<PortalGeniusUserFolder>();

            if (_contentFromDatabase == null)
            {
                _log.Error("content from database is null");
                return pgContent;
            }

            // Must finish before ConvertItems, because items find their owner in pgContent.Users
            // and their folder in the shared folders list.
            await this.AssignFoldersToUsers(folders, pgContent);

            // Groups are built after this, since a group's items are found by id among the already
            // converted items.
            await this.ConvertItems(pgContent, folders);

            _log.Info("[time] start conversion - groups");

            var groups = _contentFromDatabase.Groups.ToAsyncEnumerable();
            await foreach (var group in groups)
            {
                var pgGroup = group.ToPGEntity();
                // Match is by exact username; a group whose user is not among the converted users
                // keeps a null Owner and gets a warning.
                pgGroup.Owner = pgContent.Users.FirstOrDefault(x => x.Username.Equals(@group.UserName));

                if (pgGroup.Owner == null)
                {
                    _log.Warn(pgGroup.Id + " has no owner");
                    pgGroup.Warnings.Add(new PortalGeniusEntityWarning() { Message = "group has no owner" });
                }

                var items = group.Items.ToAsyncEnumerable();
                await foreach (var groupItem in items)
                {
                    // Group items that match no converted item are logged and skipped, so
                    // pgGroup.Items can be shorter than the group's item list in the database.
                    var item = pgContent.Items.FirstOrDefault(x => x.Id == groupItem.ItemId);

                    if (item == null)
                    {
                        _log.Warn("an item has value null in group " + groupItem?.GroupId + " but item is not found");
                        continue;
                    }

                    pgGroup.Items.Add(item);
                }

                var groupMembers = group.Members.ToAsyncEnumerable();

                await foreach (var groupMember in groupMembers)
                {
                    var user = pgContent.Users.FirstOrDefault(x => x.Username == groupMember.UserName);

                    if (user == null)
                    {
                        _log.Warn(groupMember.UserName + " is in group " + groupMember.GroupId + " but user is not found");
                        continue;
                    }

                    PortalGeniusGroupUser groupUser = new PortalGeniusGroupUser()
                    {
                        TypeOfMembership = groupMember.TypeOfMembership,
                        User = user
                    };

                    // Only the Member type counts as a plain member; any other membership type
                    // puts the user in the group's Managers and the user's GroupsAdmin.
                    if (groupUser.TypeOfMembership == PortalGeniusGroupMembershipType.Member)
                    {
                        user.GroupsMembership.Add(pgGroup);
                        pgGroup.Members.Add(groupUser);
                        continue;
                    }

                    user.GroupsAdmin.Add(pgGroup);
                    pgGroup.Managers.Add(groupUser);
                }

                // True when there are no plain members and at most one manager: 0 members with 1
                // manager gives true, 0 members with 2 managers gives false.
                pgGroup.HasNoMembers = pgGroup.Members.Count == 0 && !(pgGroup.Managers.Count > 1);
                // Counted on the database group's items, so a group whose items were all skipped
                // above is still not flagged as empty.
                pgGroup.HasNoContent = group.Items.Count == 0;
                pgGroup.HasExternalItems = pgGroup.Items.Any(x => x.IsExternalItem);
                // Looks only at plain members; managers are not checked for being external.
                pgGroup.HasExternalUsers = pgGroup.Members.Any(x => x.User.IsExternalUser);
                pgGroup.ContainsItemsWithDeprecatedBasemaps = pgGroup.Items.Any(x => x.ContainsDeprecatedBaseMap);
                pgGroup.ContainsItemsWithNoOperationalLayers = pgGroup.Items.Any(x => x.HasNoOperationalLayers);
                pgGroup.ContainsItemsWithBrokenUrl = pgGroup.Items.Any(x => x.ServiceUrlBroken);

                pgContent.Groups.Add(pgGroup);
            }

            _log.Info("[time] end conversion - groups");

            _log.Info("[time] start conversion - extras");
            // These two passes run at the same time; the item pass writes SharedInGroups,
            // IsFeatured and CategoriesCount, while the user pass reads owners and item flags, so
            // they touch different fields. Both need the groups loop above to be complete.
            Task setItemsAdditionalInformation = this.SetItemsAdditionalInformation(pgContent);

            Task setUsersAdditionalInformation = this.SetUsersAdditionalInformation(pgContent);

            await Task.WhenAll(setItemsAdditionalInformation, setUsersAdditionalInformation);

            _log.Info("[time] end conversion - extras");

            _log.Info("[time] start conversion - relationships");

            // The item and group passes run at the same time. SetNotRelationshipInfo reads item
            // Relationships, which SetItemRelationships adds to, so it starts only once that pass
            // is done.
            Task setItemRelationships =
                this.SetItemRelationships(pgContent);

            Task setGroupRelationships =
                this.SetGroupRelationships(pgContent);

            await setItemRelationships;
            Task setItemWithoutRelationship =
                this.SetNotRelationshipInfo(pgContent);
            // Awaiting setItemRelationships again here is harmless, since it has already
            // completed.
            await Task.WhenAll(setItemRelationships, setGroupRelationships, setItemWithoutRelationship);
            _log.Info("[time] end conversion - relationships");


            _log.Info("[time] end ConvertToPortalGeniusContent");


            // Built after every pass, so the simplified items are made from fully filled items.
            List<PortalGeniusItemSimplified> simpleItems = new List<PortalGeniusItemSimplified>();
            pgContent.Items.ForEach(x => simpleItems.Add(x.Simplify()));
            pgContent.ItemsSimplified = simpleItems;


            IEnumerable<string> tagsItems = pgContent.Items.SelectMany(x => x.Tags);
            IEnumerable<string> totalTags = pgContent.Groups.SelectMany(x => x.Tags).Concat(tagsItems);
            // Distinct compares strings exactly, so "Map" and "map" stay as two tags; the result
            // merges group and item tags and is sorted with the default string comparer.
            pgContent.Tags = totalTags.Distinct().OrderBy(x => x).ToList();

            return pgContent;
        }

        /// <summary>
        /// Gives each item owner the list of items they own plus three flags derived from those
        /// items; users who own no item are not touched.
        /// </summary>
        private async Task SetUsersAdditionalInformation(PortalGeniusPortalContent pgContent)
        {
            _log.Info("[time] start conversion - users extras");

            await Task.Run(() =>
            {
                // Grouping is by the owner object; owners always come from pgContent.Users, so
                // items of one user fall into one group.
                IEnumerable<IGrouping<PortalGeniusUser, PortalGeniusItem>> itemsPerOwner =
                    pgContent.Items.Where(x => x.Owner != null).GroupBy(x => x.Owner);

                foreach (var itemsForUser in itemsPerOwner)
                {
                    // First cannot miss here, because each owner was itself taken from
                    // pgContent.Users.
                    var user = pgContent.Users.First(x => x.Username.Equals(itemsForUser.Key.Username));
                    user.Items = itemsForUser.ToList();
                    user.HasItemsWithDeprecatedBasemaps = user.Items.Any(x => x.ContainsDeprecatedBaseMap);
                    user.HasItemsWithNoOperationalLayers = user.Items.Any(x => x.HasNoOperationalLayers);
                    user.HasItemsWithBrokenUrl = user.Items.Any(x => x.ServiceUrlBroken);
                }
            });

            _log.Info("[time] end conversion - users extras");
        }

        /// <summary>
        /// Needs the complete group list, because an item's groups are found by scanning every
        /// group.
        /// </summary>
        private async Task SetItemsAdditionalInformation(PortalGeniusPortalContent pgContent)
        {
            _log.Info("[time] start conversion - items extras");

            await Task.Run(() =>
            {
                foreach (var item in pgContent.Items)
                {
                    // Contains compares references; group items are the same instances as in
                    // pgContent.Items, so the lookup matches. An item in no group gets an empty
                    // list and IsFeatured false.
                    item.SharedInGroups = pgContent.Groups.Where(x => x.Items.Contains(item)).ToList();
                    item.IsFeatured = item.SharedInGroups.Any(x => x.IsFeatured);
                    item.CategoriesCount = item.Categories.Count();
                }
            });

            _log.Info("[time] end conversion - items extras");
        }

        /// <summary>
        /// Runs after SetItemRelationships, so it also overrides the HasRelationships state that
        /// pass sets on an item whose relations were all rejected and left it with zero
        /// relationships.
        /// </summary>
        private async Task SetNotRelationshipInfo(PortalGeniusPortalContent pgContent)
        {
            _log.Info("[time] start conversion - items without relationships");

            await Task.Run(() =>
            {
                IEnumerable<PortalGeniusItem> itemsWithoutRelationships = pgContent.Items.Where(x => x.Relationships.Count == 0);

                foreach (var noRelationshipItem in itemsWithoutRelationships)
                {
                    // Items of a type listed in ItemTypesForDependencies get NoRelationships,
                    // others NotApplicable; the check below then makes external items
                    // NotApplicable regardless of type.
                    noRelationshipItem.RelationshipState = PortalGeniusItem.ItemTypesForDependencies.Contains(noRelationshipItem.Type) ? PortalGeniusItemRelationshipState.NoRelationships : PortalGeniusItemRelationshipState.NotApplicable;
                    if (noRelationshipItem.IsExternalItem)
                    {
                        noRelationshipItem.RelationshipState = PortalGeniusItemRelationshipState.NotApplicable;
                    }
                }
            });
            _log.Info("[time] end conversion - items without relationships");
        }

        private async Task SetGroupRelationships(PortalGeniusPortalContent pgContent)
        {
            _log.Info("[time] start conversion - group relationships");

            // Reads group and item titles, descriptions and owners through CreateRelation but
            // writes only group relationships, so it can run beside the item relationship pass.
            await Task.Run(() =>
            {
                foreach (DatabaseGroup groupWithRelationships in _contentFromDatabase.Groups.Where(x => x.Relationships.Count > 0))
                {

                    // Relies on a converted group with this id existing; the Relationships list of
                    // the found group receives the resolved relations.
                    PortalGeniusGroup groupToSetRelationship = pgContent.Groups.FirstOrDefault(x => x.Id == groupWithRelationships.EntityId);

                    foreach (DatabaseEntityRelationship relationship in groupWithRelationships.Relationships)
                    {
                        PortalGeniusEntityRelationship relation = this.CreateRelation(relationship, pgContent);

                        if (relation != null)
                        {
                            groupToSetRelationship.Relationships.Add(relation);
                        }
                    }

                    groupToSetRelationship.ReferencesCount =
                        groupToSetRelationship.Relationships.Count(x =>
                            x.RelationshipType == PortalGeniusRelationshipType.Reference);

                    // Set for every group that had database relationships, even when
                    // CreateRelation rejected all of them.
                    groupToSetRelationship.HasDependenciesOrReferences = true;
                }
            });

            _log.Info("[time] end conversion - group relationships");
        }

        private async Task SetItemRelationships(PortalGeniusPortalContent pgContent)
        {
            // Only items of these two types collect relation URLs and basemap titles.
            var portalItemTypesSupportedForFilterByUrlService = new List<PortalGeniusItemType>()
            {
                PortalGeniusItemType.MapService, PortalGeniusItemType.WebTool
            };

            // Basemap relations are kept out of the URL list; their titles go to BasemapTitles
            // instead.
            var notAllowedItemDependencies = new List<PortalGeniusEntityRelationshipType>()
            {
                PortalGeniusEntityRelationshipType.Basemap,
                PortalGeniusEntityRelationshipType.GpServerBasemap
            };

            _log.Info("[time] start conversion - item relationships");

            var itemsWithRelationships = _contentFromDatabase.Items.Where(x => x.Relationships.Count > 0)
                .ToAsyncEnumerable();
            await foreach (var itemWithRelationships in itemsWithRelationships)
            {
                PortalGeniusItem itemToSetRelationship = pgContent.Items.FirstOrDefault(x => x.Id == itemWithRelationships.EntityId);

                List<string> urls = new List<string>();
                List<string> basemapTitles = new List<string>();

                foreach (DatabaseEntityRelationship relationship in itemWithRelationships.Relationships)
                {
                    PortalGeniusEntityRelationship relation = this.CreateRelation(relationship, pgContent);

                    if (relation != null)
                    {
                        itemToSetRelationship.Relationships.Add(relation);

                        // Example: a MapService item with a Basemap relation and two layer
                        // relations with URLs "a" and "b" ends with RelationshipUrls "a|b" and the
                        // basemap's title in BasemapTitles; relations with an empty URL add
                        // nothing.
                        if (portalItemTypesSupportedForFilterByUrlService.Contains(itemToSetRelationship.Type) && !notAllowedItemDependencies.Contains(relation.EntityRelationshipType) && !String.IsNullOrEmpty(relation.Url))
                        {
                            urls.Add(relation.Url);
                        }

                        if (portalItemTypesSupportedForFilterByUrlService.Contains(itemToSetRelationship.Type) &&  relation.EntityRelationshipType == PortalGeniusEntityRelationshipType.Basemap)
                        {
                            basemapTitles.Add(relation.Title);
                        }


                    }
                }

                // Counts cover only relations that CreateRelation accepted, not every database
                // relationship.
                itemToSetRelationship.DependenciesCount =
                    itemToSetRelationship.Relationships.Count(x =>
                        x.RelationshipType == PortalGeniusRelationshipType.Dependency);

                itemToSetRelationship.ReferencesCount =
                    itemToSetRelationship.Relationships.Count(x =>
                        x.RelationshipType == PortalGeniusRelationshipType.Reference);

                itemToSetRelationship.HasDependenciesOrReferences = true;
                itemToSetRelationship.RelationshipState= PortalGeniusItemRelationshipState.HasRelationships;


                // With no collected values both strings become empty rather than null.
                itemToSetRelationship.RelationshipUrls = String.Join("|", urls);
                itemToSetRelationship.BasemapTitles = String.Join("|", basemapTitles);


            }

            _log.Info("[time] end conversion - item relationships");
        }

        /// <summary>
        /// Needs users and the folders list filled first, since owner and folder are resolved from
        /// them.
        /// </summary>
        private async Task ConvertItems(PortalGeniusPortalContent pgContent, List<PortalGeniusUserFolder> folders)
        {
            _log.Info("[time] start conversion - items");
            // One reader instance is reused for every item.
            var categoriesSetter = new CategoriesReader();
            await Task.Run(() =>
            {
                foreach (DatabaseItem item in _contentFromDatabase.Items)
                {
                    PortalGeniusItem pgItem = item.ToPGEntity();

                    // Exact username match; when none is found the item keeps a null Owner and
                    // carries a warning, and it is later left out of any user's Items.
                    pgItem.Owner = pgContent.Users.FirstOrDefault(x => x.Username.Equals(item.UserName));
                    if (pgItem.Owner == null)
                    {
                        _log.Warn(pgItem.Id + " has no owner");
                        pgItem.Warnings.Add(new PortalGeniusEntityWarning() { Message = "item has no owner" });
                    }

                    if (item.FolderId != null)
                    {
                        // A folder id that matches no converted folder leaves Folder null without
                        // a warning.
                        pgItem.Folder = folders.FirstOrDefault(x => x.Id.Equals(item.FolderId));
                    }
                    categoriesSetter.SetCategories(item.Categories, pgItem);

                    pgContent.Items.Add(pgItem);
                }
            });
            _log.Info("[time] end conversion - items");
        }

        /// <summary>
        /// Converts each user and their folders, adding every folder both to its user and to the
        /// shared flat list used for item lookups.
        /// </summary>
        private async Task AssignFoldersToUsers(List<PortalGeniusUserFolder> folders,
            PortalGeniusPortalContent pgContent)
        {
            _log.Info("[time] start conversion - folders to users");

            await Task.Run(() =>
            {
                foreach (DatabaseUser dbUser in _contentFromDatabase.Users)
                {
                    PortalGeniusUser user = dbUser.ToPGEntity();
                    foreach (DatabaseUserFolder dbFolder in dbUser.Folders)
                    {
                        PortalGeniusUserFolder userFolder = dbFolder.ToPGEntity();

                        folders.Add(userFolder);
                        user.Folders.Add(userFolder);
                    }

                    pgContent.Users.Add(user);
                }
            });

            _log.Info("[time] end conversion - folders to users");
        }

        /// <summary>
        /// Builds one relation and enriches it from the entity it points to; both relationship
        /// passes call it and skip the relation when it returns null.
        /// </summary>
        private PortalGeniusEntityRelationship CreateRelation(DatabaseEntityRelationship relationship,
            PortalGeniusPortalContent content)
        {
            var relation = relationship.ToPGEntity();

            // With no target id the converted relation is returned unchanged, with no lookup.
            if (!String.IsNullOrEmpty(relation.ToEntityID))
            {
                // A GroupToMap relation points to a group: a missing group drops the relation, and
                // a found group supplies title, description and owner name.
                if (relationship.Type == PortalGeniusEntityRelationshipType.GroupToMap)
                {
                    var relatedGroup = content.Groups.FirstOrDefault(x => x.Id.Equals(relation.ToEntityID));
                    if (relatedGroup == null)
                    {
                        _log.Error($"relatedgroup for to-entity with id '{relation.ToEntityID}' not found");
                        return null;
                    }

                    relation.Title = relatedGroup.Title;
                    relation.Description = relatedGroup.Description;
                    relation.Owner = relatedGroup.Owner?.Username;
                    return relation;
                }
                // When no item has that id, the relation is still returned with type Unknown.
                var relatedItem = content.Items.FirstOrDefault(x => x.Id.Equals(relation.ToEntityID));

                if (relatedItem == null)
                {
                    _log.Warn(
                        $"item {relationship.FromEntityId} heeft een {relationship.Type} met {relationship.ToEntityId} maar dat item kan niet gevonden worden");
                    relation.Type = PortalGeniusItemType.Unknown;
                    return relation;
                }

                // SubTitle must be taken before Title is overwritten: with LayerId 0 it keeps the
                // relation's own title (the layer), with -1 it is null, and Title then becomes the
                // item's title.
                relation.SubTitle = relation.LayerId > -1 ? relation.Title : null;
                relation.Title = relatedItem.Title;
                relation.Type = relatedItem.Type;
                relation.Description = relatedItem.Description;
                relation.Owner = relatedItem.Owner?.Username;
            }

            return relation;
        }
    }
}
