/*
 * Collects the content of an ArcGIS portal (items, users, groups, their detail data and item
 * relationships) into one ArcGISPortalContent, using the REST helpers of the ArcGISEnterprise base
 * class. GetDataAsync drives the run. GetPortalInformation first reads portals/self, roles,
 * categories and servers into the shared _portalInformation field, and SavePortalVersion stores
 * the version and categories in the local database. Items, users and groups are then fetched
 * concurrently, and each fetch reads that shared field. Each fetch searches first and then
 * enriches every result with per-entity requests run in parallel, changing the found objects in
 * place; relationships for items are filled in last.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross;
using Newtonsoft.Json;
using gardaNix.PortalGenius.ArcGIS.Domain;
using gardaNix.PortalGenius.Database;
using gardaNix.PortalGenius.DataServices;
using gardaNix.PortalGenius.Domain.ArcGIS;
using gardaNix.PortalGenius.Web;

namespace gardaNix.PortalGenius.ArcGIS
{
    public class ArcGISPortal : ArcGISEnterprise
    {
        private readonly ArcGISPortalSettings _settings;
        /// <summary>
        /// Written only by GetPortalInformation and left null whenever that read fails. GetItems,
        /// GetGroups and GetUsers dereference it without checks, so they need a successful
        /// GetPortalInformation first.
        /// </summary>
        private PortalInformation _portalInformation;
        /// <summary>
        /// Supplies the ProjectId that picks the local database portal record, and is passed to
        /// every search.
        /// </summary>
        private readonly ArcGISDataRetrieverSettings _dataRetrieverSettings;

        public ArcGISPortal(ArcGISPortalSettings settings, ArcGISDataRetrieverSettings dataRetrieverSettings)
            : base(settings.PortalUri, settings.RefreshToken, settings.AccessToken, null)
        {
            _settings = settings;
            _dataRetrieverSettings = dataRetrieverSettings;
        }

        /// <summary>
        /// Returns an empty ArcGISPortalContent when portal information can't be read. With
        /// allInformation false, items skip their /data fetch and groups come back without content
        /// or members; users are fetched in full either way.
        /// </summary>
        public async Task<ArcGISPortalContent> GetDataAsync(bool allInformation = true)
        {
            _log.Info("[time] start getting data portal");
            GetPortalInformation();
            // Runs before the failure check because it returns on its own when the read failed, so
            // a failed read writes nothing to the database.
            SavePortalVersion();
            // Checking the field covers each failure path of GetPortalInformation, since that
            // method assigns the field only at its end.
            if (_portalInformation?.Id == null)
            {
                _log.Error("retrieving portal information failed");
                return new ArcGISPortalContent();
            }

            var itemsTask = GetItems(allInformation);
            var usersTask = GetUsers(allInformation);
            var groupsTask = GetGroups(allInformation, false);
            // The three tasks only read _portalInformation, which nothing changes during this
            // call, so they can run in parallel.
            await Task.WhenAll(itemsTask, groupsTask, usersTask).ConfigureAwait(false);

            var result = new ArcGISPortalContent
            {
                Groups = groupsTask.Result,
                Users = usersTask.Result,
                Items = itemsTask.Result,
                PortalInformation = _portalInformation
            };
            // Needs the finished item list, so it runs after the searches; it sets Relationships
            // on the same item objects that result holds.
            await GetRelationshipsForItems(result.Items);
            _log.Info("[time] end getting data portal");
            return result;
        }

        private void SavePortalVersion()
        {
            if (_portalInformation == null)
            {
                return;
            }

            // The portal record is found by project id. The version is written only for ArcGIS
            // Enterprise, where GetPortalInformation fills PortalVersion, while categories are
            // stored for both portal types.
            var portalService = new LocalDatabasePortalService(Mvx.IoCProvider.Resolve<IPortalGeniusLocalDatabase>());
            int projectId = _dataRetrieverSettings.ProjectId;
            var portal = portalService.GetPortalByProjectID(projectId);
            if (_settings.PortalType == ArcGISPortalType.ArcGISEnterprise)
            {
                portal.Version = _portalInformation.PortalVersion.ToString();
                _log.Info("ArcGIS Enterprise portal version: " + portal.Version);
                portalService.UpdatePortal(portal);
                // Keeps the settings in step with the version just stored.
                _settings.PortalVersion = portal.Version;
            }
            portalService.UpdateCategories(portal, _portalInformation.Categories);
        }

        private void GetPortalInformation()
        {
            // A failed read leaves no portal information from an earlier call behind.
            _portalInformation = null;
            var portalInformation = GetDataFromPortal<PortalInformation>("portals/self");
            if (portalInformation == null)
            {
                _log.Error("portalinformation is empty, probably issue with token");
                return;
            }

            // Roles can span several pages; the Roles of each page are flattened into one list.
            var roleInformation = GetDataFromPortalWithPaging<ArcGISRoleInformation>("portals/" + portalInformation.Id + "/roles");
            portalInformation.Roles = roleInformation.SelectMany(x => x.Roles).ToList();
            // An empty role list counts as a failed login unless the settings ask for anonymous
            // access. Returning here leaves _portalInformation null.
            if (!portalInformation.Roles.Any() && !_settings.Anonymous)
            {
                _log.Error("login issue, no role information");
                portalInformation.Id = null;
                return;
            }

            string categorySchema = GetRawDataFromPortal("portals/" + portalInformation.Id + "/categorySchema");
            var categoriesReader = new CategoriesReader();
            portalInformation.Categories = categoriesReader.GetCategories(categorySchema);

            // Enterprise portals list their federated servers and expose a version. For any other
            // type, the portal id stands as the URL of a single server entry and PortalVersion is
            // not set.
            if (_settings.PortalType == ArcGISPortalType.ArcGISEnterprise)
            {
                var servers = GetDataFromPortal<ArcGISServers>("portals/" + portalInformation.Id + "/servers");
                if (servers?.Servers == null)
                {
                    _log.Error("servers information is empty");
                    // Leaves _portalInformation null, so GetDataAsync treats the portal as
                    // unreadable.
                    return;
                }
                portalInformation.Servers = servers.Servers;
                portalInformation.PortalVersion = GetPortalVersion(null);
            }
            else
            {
                var serverInformation = new ArcGISServerInformation { Url = portalInformation.Id };
                portalInformation.Servers = new List<ArcGISServerInformation> { serverInformation };
            }
            // Assigned only after every step succeeded, so readers never see a half-filled object.
            _portalInformation = portalInformation;
        }

        private Version GetPortalVersion(IPortalGeniusRestClient webClient = null)
        {
            string portalAdminUrl = $" {_settings.PortalUri.Scheme}://{_settings.PortalUri.Authority}{_settings.PortalUri.Segments[0]}{_settings.PortalUri.Segments[1]}portaladmin";
            var portalInformation = GetDataFromPortal<PortalInformation>(new Uri(portalAdminUrl), TokenMode.PortalToken, false, webClient);
            if (portalInformation == null)
            {
                _log.Warn("account which is used for this project can't read the version information of ArcGIS Enterprise");
                return new Version(0, 0);
            }
            _log.Info($"portal version = {portalInformation.PortalVersion}");
            return portalInformation.PortalVersion;
        }

        /// <summary>
        /// Returns Unfiltered whatever the argument, so every search below runs unfiltered.
        /// </summary>
        private QueryState GetQueryState(bool allInformation)
        {
            return QueryState.Unfiltered;
        }

        /// <summary>
        /// Refreshes portal information first, but the request goes ahead even when that read
        /// fails; the raw response string is returned unparsed.
        /// </summary>
        public string GetItem(string itemId)
        {
            GetPortalInformation();
            return GetDataFromPortal("content/items/" + itemId);
        }

        /// <summary>
        /// Same pattern as GetItem: portal information is refreshed, then the raw group JSON is
        /// returned.
        /// </summary>
        public string GetGroup(string groupId)
        {
            GetPortalInformation();
            return GetDataFromPortal("community/groups/" + groupId);
        }

        /// <summary>
        /// Same pattern as GetItem, keyed by user name.
        /// </summary>
        public string GetUser(string username)
        {
            GetPortalInformation();
            return GetDataFromPortal("community/users/" + username);
        }

        /// <summary>
        /// Fetches data and relationships for the same items at once; each fetch sets only its own
        /// property on each item.
        /// </summary>
        private async Task GetItemsData(List<ArcGISItem> itemsData)
        {
            var dataTask = GetDataForItems(itemsData);
            var relationshipsTask = GetRelationshipsForItems(itemsData);
            await Task.WhenAll(dataTask, relationshipsTask);
        }

        private Task GetRelationshipsForItems(IEnumerable<ArcGISItem> items)
        {
            // Only item types for which CreateRelationshipTypesParameter returns a list are
            // queried.
            var itemsWithRelationships = items.Where(x => ArcGISRelationshipHelper.CreateRelationshipTypesParameter(x.Type) != null);
            var tasks = new List<Task>();
            foreach (var item in itemsWithRelationships)
            {
                // One task per item writes only that item's Relationships, so no two tasks share
                // an item.
                var task = Task.Run(async () =>
                {
                    var relationships = await RelationshipsForItem(item).ConfigureAwait(false);
                    item.Relationships = relationships;
                });
                tasks.Add(task);
            }
            return Task.WhenAll(tasks);
        }

        /// <summary>
        /// Sends one relatedItems request per relationship type in parallel and collects hits in a
        /// ConcurrentBag, so the order of the result is arbitrary. A type is kept only when its
        /// JSON parses and Total is nonzero. A null response is skipped silently; unparsable or
        /// empty JSON falls through to the warning.
        /// </summary>
        private async Task<IEnumerable<ArcGISItemRelationship>> RelationshipsForItem(ArcGISItem item)
        {
            var relationshipTypes = ArcGISRelationshipHelper.CreateRelationshipTypesParameter(item.Type);
            var result = new ConcurrentBag<ArcGISItemRelationship>();
            var tasks = new List<Task>();
            foreach (var relationshipType in relationshipTypes)
            {
                var task = Task.Run(() =>
                {
                    var parameters = new List<Tuple<string, string>>
                    {
                        new Tuple<string, string>("relationshipTypes", relationshipType.ToString())
                    };
                    string data = GetDataFromPortal<string>("content/items/" + item.Id + "/relatedItems", parameters.ToArray());
                    if (data == null)
                    {
                        return;
                    }

                    Relationships relationships = null;
                    try
                    {
                        relationships = JsonConvert.DeserializeObject<Relationships>(data);
                    }
                    catch (Exception ex)
                    {
                        _log.Exception(ex);
                        _log.Error("error in JSON (relationshipdata): " + item.Id);
                    }

                    var relatedItems = new List<string>();
                    if (relationships != null && relationships.Total != 0)
                    {
                        relatedItems.AddRange(relationships.RelatedItems.Select(x => x.ItemId));
                        // Keeps the raw JSON alongside the related item ids.
                        var relationship = new ArcGISItemRelationship { Data = data, Type = relationshipType, RelatedItems = relatedItems };
                        result.Add(relationship);
                        return;
                    }
                    _log.Warn("relationship json for item: " + item.Id + " invalid");
                });
                tasks.Add(task);
            }
            await Task.WhenAll(tasks).ConfigureAwait(false);
            return result;
        }

        /// <summary>
        /// Fetches /data only for item types in PortalItemTypesForItemData. A null response records
        /// an error on the item instead of throwing. The returned task completes once every fetch
        /// has ended.
        /// </summary>
        private Task GetDataForItems(IEnumerable<ArcGISItem> items)
        {
            _log.Info("[time] start GetDataForItems");
            var itemsWithData = items.Where(x => PortalItemTypesForItemData.Contains(x.Type));
            var tasks = new List<Task>();
            foreach (var item in itemsWithData)
            {
                var task = Task.Run(() =>
                {
                    string data = GetDataFromPortal<string>("content/items/" + item.Id + "/data");
                    if (data == null)
                    {
                        item.Errors.Add(new ArcGISEntityError("error retrieving data"));
                        return;
                    }
                    item.Data = data;
                });
                tasks.Add(task);
            }
            _log.Info("[time] end GetDataForItems");
            return Task.WhenAll(tasks);
        }

        /// <summary>
        /// allInformation only decides whether /data is fetched; size details are fetched either
        /// way.
        /// </summary>
        internal async Task<List<ArcGISItem>> GetItems(bool allInformation)
        {
            _log.Info("[time] start getting items");
            var queryState = GetQueryState(true);
            var items = await SearchDataFromPortalAsync<ArcGISItem>("search", _portalInformation.Id, _dataRetrieverSettings, queryState, _portalInformation.PortalVersion, true, "");
            if (_settings.PortalType == ArcGISPortalType.ArcGISEnterprise)
            {
                // Enterprise results drop items whose owner name starts with "esri".
                items = items.Where(x => !x.Owner.StartsWith("esri")).ToList();
            }

            var itemsToContinueWith = items.Where(x => x != null).ToList();
            _log.Info($"items found: {itemsToContinueWith.Count}");

            // Items reporting no size get a detail request that fills Size and OwnerFolder. On
            // Enterprise at or below 10.6.1 every item gets it: 10.6.1 and the 0.0 fallback do,
            // 10.7 doesn't.
            IEnumerable<ArcGISItem> itemsWithoutSize = itemsToContinueWith.Where(x => x.Size <= 0L);
            if (_settings.PortalType == ArcGISPortalType.ArcGISEnterprise && _portalInformation.PortalVersion <= new Version(10, 6, 1))
            {
                itemsWithoutSize = itemsToContinueWith;
            }

            await Parallel.ForEachAsync(itemsWithoutSize, async (item, cancellationToken) =>
            {
                var itemDetails = await GetDataFromPortalAsync<ArcGISItem>("content/items/" + item.Id, true);
                // A failed detail request leaves the item as the search returned it.
                if (itemDetails != null)
                {
                    item.Size = itemDetails.Size;
                    item.OwnerFolder = itemDetails.OwnerFolder;
                }
            });

            var itemsWithData = itemsToContinueWith.Where(x => PortalItemTypesForItemData.Contains(x.Type));
            if (allInformation)
            {
                await Parallel.ForEachAsync(itemsWithData, async (item, cancellationToken) =>
                {
                    // A null response leaves Data unset without recording an error, unlike
                    // GetDataForItems.
                    string data = await GetDataFromPortalAsync<string>("content/items/" + item.Id + "/data", true);
                    if (data != null)
                    {
                        item.Data = data;
                    }
                });
            }
            _log.Info("[time] end getting items");
            return itemsToContinueWith;
        }

        /// <summary>
        /// With allInformation and getContent both false, the search result is returned as is,
        /// without content, members or null filtering. getContent alone adds content;
        /// allInformation adds content and members.
        /// </summary>
        internal async Task<List<ArcGISGroup>> GetGroups(bool allInformation = true, bool getContent = false)
        {
            _log.Info("[time] start getting groups");
            var queryState = GetQueryState(allInformation);
            if (!allInformation & getContent)
            {
                queryState = QueryState.Unfiltered;
            }

            var groups = await SearchDataFromPortalAsync<ArcGISGroup>("community/groups", _portalInformation.Id, _dataRetrieverSettings, queryState, null, false, "");
            if (_settings.PortalType == ArcGISPortalType.ArcGISEnterprise)
            {
                // Enterprise results drop groups whose owner name starts with "esri".
                groups = groups.Where(x => !x.Owner.StartsWith("esri")).ToList();
            }
            if (!allInformation && !getContent)
            {
                return groups;
            }

            groups = await GetGroupData(groups, allInformation);
            _log.Info("[time] end getting groups");
            return groups.Where(x => x != null).ToList();
        }

        /// <summary>
        /// Changes each group in place and returns the same list. A single page with null Items
        /// leaves Content unset; otherwise the Items of all pages are flattened, so zero pages
        /// gives an empty list. Members follow the same rule when allData is true.
        /// </summary>
        internal async Task<List<ArcGISGroup>> GetGroupData(List<ArcGISGroup> groupsData, bool allData)
        {
            await Parallel.ForEachAsync(groupsData, async (group, cancellationToken) =>
            {
                var groupContent = await GetDataFromPortalWithPagingAsync<ArcGISGroupContent>("content/groups/" + group.Id);
                if (groupContent.Count != 1 || groupContent[0].Items != null)
                {
                    group.Content = groupContent.SelectMany(x => x.Items).ToList();
                }

                if (allData)
                {
                    var groupMembers = await GetDataFromPortalWithPagingAsync<ArcGISGroupMembers>("community/groups/" + group.Id + "/userList");
                    if (groupMembers.Count != 1 || groupMembers[0].Users != null)
                    {
                        group.Members = groupMembers.SelectMany(x => x.Users).ToList();
                    }
                }
            });
            return groupsData;
        }

        /// <summary>
        /// Anonymous logins return an empty list without any request. Otherwise each search hit is
        /// replaced by its detailed record; allInformation is not read.
        /// </summary>
        private async Task<List<ArcGISUser>> GetUsers(bool allInformation = true)
        {
            if (_settings.Anonymous)
            {
                _log.Info("no user data available for anonymous login");
                return new List<ArcGISUser>();
            }

            _log.Info("[time] start getting users");
            var queryState = QueryState.Unfiltered;
            var users = await SearchDataFromPortalAsync<ArcGISUser>("community/users", _portalInformation.Id, _dataRetrieverSettings, queryState, null, false, "");
            if (_settings.PortalType == ArcGISPortalType.ArcGISEnterprise)
            {
                // Filters on user name rather than owner, dropping accounts that start with
                // "esri".
                users = users.Where(x => !x.UserName.StartsWith("esri")).ToList();
            }

            users = await GetUserData(users);
            _log.Info("[time] end getting users");
            return users.Where(x => x != null).ToList();
        }

        private async Task<List<ArcGISUser>> GetUserData(List<ArcGISUser> usersData)
        {
            // License types are queried for ArcGIS Online and for Enterprise from 10.7 on. For
            // example, Enterprise 10.6 leaves LicenseType unset, while a failed lookup on a
            // supported portal gives "unknown".
            bool enterpriseVersionIs10Dot7OrHigher = _settings.PortalType == ArcGISPortalType.ArcGISEnterprise && _portalInformation.PortalVersion >= Version.Parse("10.7");
            var users = new ConcurrentBag<ArcGISUser>();
            await Parallel.ForEachAsync(usersData, async (user, cancellationToken) =>
            {
                // A user whose detail request returns null is dropped, so the result can be
                // shorter than the input; the ConcurrentBag also loses the input order.
                var newUser = await GetDataFromPortalAsync<ArcGISUser>("community/users/" + user.UserName, true);
                if (newUser == null)
                {
                    return;
                }

                if (_settings.PortalType == ArcGISPortalType.ArcGISOnline | enterpriseVersionIs10Dot7OrHigher)
                {
                    var licenseType = await GetDataFromPortalAsync<ArcGISLicenseType>("community/users/" + user.UserName + "/userLicenseType", true);
                    newUser.LicenseType = licenseType == null ? "unknown" : licenseType.Name;
                }

                var userContent = await GetDataFromPortalWithPagingAsync<ArcGISUserContent>("content/users/" + user.UserName);
                // Folders from all pages of the user's content listing are flattened into one
                // list.
                newUser.Folders = userContent.SelectMany(x => x.Folders).ToList();
                users.Add(newUser);
            });
            return users.ToList();
        }

        [Obsolete("niet gebruiken, is nog niet in gebruik", true)]
        internal Task<List<ArcGISItem>> GetItemsForUsersWithNewFolders(List<ArcGISUser> usersWithNewFolders)
        {
            return Task.FromResult(new List<ArcGISItem>());
        }
    }
}
