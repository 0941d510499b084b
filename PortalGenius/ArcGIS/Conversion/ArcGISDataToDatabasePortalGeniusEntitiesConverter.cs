/*
 * Builds database entities from a loaded ArcGIS portal snapshot, or hands back an empty container
 * flagged as unmodified when the snapshot reports no changes.
 * ConvertArcGisContentToDatabaseContent converts items, users and groups first, then enriches
 * those lists in place: roles, external users and their items, folders, group items, group owners,
 * featured flags and memberships. Every step reads or mutates the one _portalGeniusData instance,
 * and most find entities by exact username or entity id in lists filled by earlier steps, so the
 * call order in that method matters.
 */
using System.Collections.Generic;
using System.Linq;
using gardaNix.PortalGenius.ArcGIS.Domain;
using gardaNix.PortalGenius.Database.Domain;

namespace gardaNix.PortalGenius.ArcGIS.Conversion
{
    internal class ArcGISDataToDatabasePortalGeniusEntitiesConverter
    {
        private readonly log4net.ILog _log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private readonly ArcGISPortalContent _arcGISData;
        /// <summary>
        /// Created once per converter and returned as is; every private step below writes into this
        /// same object.
        /// </summary>
        private DatabaseProjectContent _portalGeniusData;

        public ArcGISDataToDatabasePortalGeniusEntitiesConverter(ArcGISPortalContent arcGisData)
        {
            _arcGISData = arcGisData;
            _portalGeniusData = new DatabaseProjectContent();
        }

        public async System.Threading.Tasks.Task<DatabaseProjectContent> ConvertArcGisContentToDatabaseContent()
        {
            // The flag is copied before the early return, so callers can tell an unchanged
            // snapshot apart even though nothing else is filled in here.
            _portalGeniusData.DataIsModified = _arcGISData.DataIsModified;
            if (!_arcGISData.DataIsModified)
            {
                return _portalGeniusData;
            }
            _log.Info("[time] start ConvertArcGisContentToDatabaseContent");
            // Only the top-level items are converted here; items owned by external users are
            // appended later from group content.
            _portalGeniusData.Items = ConvertItems(_arcGISData.Items);
            _portalGeniusData.Users = ConvertUsers();
            _portalGeniusData.Groups = ConvertGroups();
            // Reads the users converted on the previous line and only looks at portal users, so
            // external users added next get no role from this step.
            SetRoleForUsers();
            AddExternalUsersToUsersList();
            // Filters on IsExternalUser, so it must run after AddExternalUsersToUsersList has
            // added those users.
            AddExternalItemsToItemsList();
            AssignFoldersToUsers();
            // Reads the full Items list, so it must follow AddExternalItemsToItemsList or groups
            // would lose their external items.
            await AssignItemsToGroups();
            AssignOwnerToGroup();
            SetFeaturedItemsAndGroups();
            AssignUsersToGroups();

            _log.Info("[time] end ConvertArcGisContentToDatabaseContent");
            return _portalGeniusData;
        }

        private void SetRoleForUsers()
        {
            if (_arcGISData.Users == null)
            {
                return;
            }
            foreach (var originalUser in _arcGISData.Users)
            {
                string convertedRole;
                // Without a role id the built-in role type decides the name; with one, the name
                // comes from the portal's custom roles, falling back to "Unknown" when it cannot
                // be resolved.
                if (string.IsNullOrEmpty(originalUser.RoleId))
                {
                    convertedRole = ConvertRole(originalUser);
                }
                else
                {
                    if (_arcGISData.PortalInformation != null)
                    {
                        var role = _arcGISData.PortalInformation.Roles.FirstOrDefault(x =>
                            x.Id.Equals(originalUser.RoleId));
                        // "Unknown" is spelled as ConvertRole returns it.
                        convertedRole = role != null ? role.Name : "Unknown";
                    }
                    else
                    {
                        convertedRole = "Unknown";
                    }
                }
                // Matching uses string.Equals, so usernames that differ only in case are treated
                // as different users and get no role.
                var databaseUser = _portalGeniusData.Users.FirstOrDefault(x => x.Username.Equals(originalUser.UserName));
                if (databaseUser != null)
                {
                    databaseUser.Role = convertedRole;
                }
            }
        }

        private string ConvertRole(ArcGISUser user)
        {
            // Any role type other than the three listed falls through to "Unknown".
            switch (user.GetRoleType())
            {
                case ArcGISRoleType.org_admin: return "Administrator";
                case ArcGISRoleType.org_publisher: return "Publisher";
                case ArcGISRoleType.org_user: return "User";
                default: return "Unknown";
            }
        }

        private void AddExternalItemsToItemsList()
        {
            if (_arcGISData.Users == null || _arcGISData.Groups == null)
            {
                return;
            }
            // Items reached through several groups appear once per group in the flattened content,
            // so each item is kept once.
            var list = _arcGISData.Groups.SelectMany(x => x.Content).DistinctBy(x => x.Id).ToList();
            // Example: group content holds an item owned by "bob", a group member missing from the
            // portal user list; bob was added as external, so his item is converted and appended
            // with IsExternalItem set.
            foreach (var externalUser in _portalGeniusData.Users.Where(x => x.IsExternalUser))
            {
                var collection = list.Where(x => x.Owner.Equals(externalUser.Username));
                var externalItems = ConvertItems(collection.ToList());
                externalItems.ForEach(x => x.IsExternalItem = true);
                _portalGeniusData.Items.AddRange(externalItems);
            }
        }

        private void SetFeaturedItemsAndGroups()
        {
            var portalInformation = _arcGISData.PortalInformation;
            // The null-conditional yields null when PortalInformation is missing, which ends the
            // method; groups with an empty id are skipped.
            var featuredGroups = portalInformation?.FeaturedGroups.Where(x => !string.IsNullOrEmpty(x.Id));
            if (featuredGroups == null)
            {
                return;
            }
            foreach (var group in featuredGroups)
            {
                var databaseGroup = _portalGeniusData.Groups.FirstOrDefault(x => x.EntityId.Equals(group.Id));
                if (databaseGroup != null)
                {
                    databaseGroup.IsFeatured = true;
                }
            }
        }

        private void AssignOwnerToGroup()
        {
            foreach (var group in _portalGeniusData.Groups)
            {
                // First throws when no source group carries the converted group's entity id.
                var originalGroup = _arcGISData.Groups.First(x => x.Id.Equals(group.EntityId));
                // Looks up owners among converted and external users; when none matches, a warning
                // is logged and the group's UserName stays as GroupConverter set it.
                var owner = _portalGeniusData.Users.FirstOrDefault(x => x.Username.Equals(originalGroup.Owner));

                if (owner == null)
                {
                    _log.Warn("owner of group with username '" + originalGroup.Owner + "' not found");
                }
                else
                {
                    group.UserName = owner.Username;
                }
            }
        }

        private List<DatabaseGroup> ConvertGroups()
        {
            var groups = new List<DatabaseGroup>();
            var groupConverter = new GroupConverter();
            // One DatabaseGroup per source group, in source order; a null source list gives an
            // empty list.
            _arcGISData.Groups?.ForEach(x => { groups.Add(groupConverter.Convert(x)); });

            return groups;
        }

        private List<DatabaseUser> ConvertUsers()
        {
            var users = new List<DatabaseUser>();
            var userConverter = new UserConverter();
            _arcGISData.Users?.ForEach(x => { users.Add(userConverter.Convert(x)); });

            return users;
        }

        private List<DatabaseItem> ConvertItems(List<ArcGISItem> itemsToConvert)
        {
            // A null input gives an empty list, so the callers that store or AddRange the result
            // always get a list.
            if (itemsToConvert == null)
            {
                return new List<DatabaseItem>();
            }
            var items = new List<DatabaseItem>();
            var itemConverter = new ItemConverter();
            itemsToConvert.ForEach(x => { items.Add(itemConverter.Convert(x)); });
            return items;
        }

        private void AddExternalUsersToUsersList()
        {
            if (_arcGISData.Users == null || _arcGISData.Groups == null)
            {
                return;
            }
            // Members are flattened across groups, so a user who belongs to several groups appears
            // several times.
            var list = _arcGISData.Groups.SelectMany(x => x.Members).ToList();
            // Example: members alice, bob, bob against portal users alice leaves only bob, added
            // once.
            foreach (var externalUserName in list.Select(x => x.Username).Distinct().Except(_arcGISData.Users.Select(x => x.UserName)).ToList())
            {
                // The first occurrence across the groups supplies the full name.
                var member = list.First(x => x.Username.Equals(externalUserName));
                _portalGeniusData.Users.Add(new DatabaseUser
                {
                    Username = member.Username,
                    Name = member.Fullname,
                    IsExternalUser = true
                });
            }
        }

        private void AssignUsersToGroups()
        {
            if (_arcGISData.Groups == null)
            {
                return;
            }
            foreach (var arcGISGroup in _arcGISData.Groups)
            {
                foreach (var member in arcGISGroup.Members)
                {
                    // External users added earlier are in this list, so they receive memberships
                    // as well.
                    if (_portalGeniusData.Users.FirstOrDefault(x => x.Username.Equals(member.Username)) == null)
                    {
                        _log.Warn("user in group with username '" +
                            member.Username + "' not found");
                        continue;
                    }
                    // The group lookup repeats for each member; a missing group skips every member
                    // of that source group with one warning each.
                    var databaseGroup = _portalGeniusData.Groups.FirstOrDefault(x => x.EntityId.Equals(arcGISGroup.Id));
                    if (databaseGroup == null)
                    {
                        _log.Warn("group with id '" +
                            arcGISGroup.Id + "' not found");
                        continue;
                    }
                    // GroupId takes the source group's id, and the membership type is mapped by
                    // GroupMembershipConverter.
                    var groupUser = new DatabaseGroupUser
                    {
                        GroupId = arcGISGroup.Id,
                        TypeOfMembership = GroupMembershipConverter.ConvertArcGISGroupMembershipType(member.MemberType),
                        UserName = member.Username
                    };
                    databaseGroup.Members.Add(groupUser);
                }
            }
        }

        private async System.Threading.Tasks.Task AssignItemsToGroups()
        {
            if (_arcGISData.Groups == null)
            {
                return;
            }
            var list = new List<System.Threading.Tasks.Task>();
            foreach (var arcGISGroup in _arcGISData.Groups)
            {
                // One task per group; each reads the shared Items list and assigns only its own
                // group's Items, and WhenAll waits for every group before the next step in the
                // sequence.
                var task = System.Threading.Tasks.Task.Run(() =>
                {
                    // The id selection is lazy and is re-enumerated for each Contains check.
                    var itemIds = arcGISGroup.Content.Select(x => x.Id);
                    // Example: group content ids a and b against items a and c gives that group
                    // one DatabaseGroupItem for a.
                    var groupItems = _portalGeniusData.Items.Where(x => itemIds.Contains(x.EntityId));
                    _portalGeniusData.Groups.First(x => x.EntityId.Equals(arcGISGroup.Id)).Items = groupItems
                        .Select(x => new DatabaseGroupItem
                        {
                            ItemId = x.EntityId
                        }).ToList();
                });
                list.Add(task);
            }
            await System.Threading.Tasks.Task.WhenAll(list).ConfigureAwait(false);
        }

        private void AssignFoldersToUsers()
        {
            if (_arcGISData.Users == null)
            {
                return;
            }
            // Users with a null folder list are skipped; each folder becomes a DatabaseUserFolder
            // with its id and title, appended to the matching converted user.
            foreach (var arcGisUser in _arcGISData.Users.Where(x => x.Folders != null))
            {
                var pgUser = _portalGeniusData.Users.FirstOrDefault(x => x.Username.Equals(arcGisUser.UserName));
                if (pgUser == null)
                {
                    _log.Warn("user with username '" + arcGisUser.UserName + "' not found");
                }
                else
                {
                    arcGisUser.Folders.ForEach(x =>
                    {
                        var userFolder = new DatabaseUserFolder
                        {
                            FolderId = x.Id,
                            Title = x.Title
                        };
                        pgUser.Folders.Add(userFolder);
                    });
                }
            }
        }
    }
}
