/*
 * Runs the whole project-open path against the shared portal server. NewProject registers a portal
 * and a project in a temporary local store, and EnterpriseProject adds an access token got with a
 * password. Open then runs ProjectDataLoader's download, analysis and save in that order, and
 * ContentReader reads the saved project back. The round-trip tests assert what survives the
 * read-back, and the analysis test also inspects the server's request log from a count taken
 * before opening. The remaining facts call the validators, the converter, the token cache and the
 * URL helpers directly on hand-built input.
 */
using gardaNix.PortalGenius.ArcGIS;
using gardaNix.PortalGenius.ArcGIS.Authentication;
using gardaNix.PortalGenius.ArcGIS.Conversion;
using gardaNix.PortalGenius.ArcGIS.Database;
using gardaNix.PortalGenius.ArcGIS.Domain;
using gardaNix.PortalGenius.ArcGIS.Domain.Extensions;
using gardaNix.PortalGenius.Content;
using gardaNix.PortalGenius.Content.Analysis.ServiceAvailabilityValidators;
using gardaNix.PortalGenius.Database.Domain;
using gardaNix.PortalGenius.DataServices;
using gardaNix.PortalGenius.Domain;
using gardaNix.PortalGenius.Domain.ArcGIS;
using gardaNix.PortalGenius.Library;
using gardaNix.PortalGenius.Library.Enumerations;
using gardaNix.PortalGenius.Library.Services;
using gardaNix.PortalGenius.Project;
using PortalGenius.StandIns;

namespace gardaNix.PortalGenius.Tests;

/// <summary>
/// Opening a project as the desktop does: ProjectsViewModel loads it, LoadProjectDialogViewModel downloads, analyses and saves,
/// LoadDataFromDatabaseDialogViewModel reads it back; the JSON viewer reads single entities.
/// </summary>
[Collection(PortalServerCollection.Name)]
public class OpenProjectTests
{
    /// <summary>
    /// Item ids of the Enterprise content the server holds; a seventh Enterprise item and the
    /// Online items appear as literals in the assertions.
    /// </summary>
    private const string Parks = "a1000000000000000000000000000001", ParksMap = "a1000000000000000000000000000002", ParksViewer = "a1000000000000000000000000000003",
        EmptyMap = "a1000000000000000000000000000004", OldBasemapMap = "a1000000000000000000000000000005", Retired = "a1000000000000000000000000000006";

    /// <summary>
    /// The fixture's server, whose Requests log is shared by every test in the collection, so a
    /// test records the count before acting and reads only the entries added after it.
    /// </summary>
    private readonly PortalStandIn _server;

    // The download runs about a hundred blocking searches on the thread pool at once; a pool that starts large enough
    // saves the tests from waiting for it to grow by a thread a second.
    static OpenProjectTests() => ThreadPool.SetMinThreads(256, 256);

    /// <summary>
    /// xUnit passes the one PortalServer instance of the collection to every test class that asks
    /// for it.
    /// </summary>
    public OpenProjectTests(PortalServer server) => _server = server.Server;

    private static PortalGeniusPortal Enterprise() => new() { PortalUrl = "localhost", PortalWebAdaptor = "portal", Description = "Enterprise", ArcGISPortalType = ArcGISPortalType.ArcGISEnterprise, Version = "10.9.1" };

    /// <summary>The portal and project as the desktop's dialogs register them, loaded back as ProjectsViewModel does.</summary>
    private static (LocalDatabaseProjectService, DatabaseProject) NewProject(LocalStore store, PortalGeniusPortal portal, string refreshToken = null)
    {
        new LocalDatabasePortalService(store.Database).RegisterPortal(portal);
        var projects = new LocalDatabaseProjectService(store.Database, new VersionService());
        // Single() on the next line depends on this being the only project in the fresh store; the
        // refresh token stays null unless a caller passes one.
        projects.AddProject(new DatabaseProject { ProjectType = PortalGeniusProjectType.Analyzer, Name = portal.Description, ArcGisPortal = portal, AlwaysSyncOnOpenProject = true, RefreshToken = refreshToken });
        // Reloading by id gives the project as read from the database, not the instance just
        // added.
        var project = projects.LoadProject(projects.Projects.Single().Id);
        // The loader gets the refresh token after DecryptString, not the value as loaded from the
        // store.
        project.RefreshToken = EncryptionHelper.DecryptString(project.RefreshToken);
        return (projects, project);
    }

    /// <summary>An Enterprise project signed in with a password: generateToken gives the access token, as TokenBasedLoginHandler gets it.</summary>
    private static (LocalDatabaseProjectService, DatabaseProject) EnterpriseProject(LocalStore store)
    {
        var (projects, project) = NewProject(store, Enterprise());
        // Only the AccessToken of the login result is kept; the wrong-password test shows a
        // rejected login gives a null AccessToken and an error message.
        project.AccessToken = new TokenGenerator(project.ArcGisPortal.PortalUri).CreatePortalAccesToken("admin", "admin-pass".ToSecureString()).AccessToken;
        return (projects, project);
    }

    /// <summary>LoadProjectDialogViewModel.LoadPortal, then LoadDataFromDatabaseDialogViewModel.LoadPortal.</summary>
    private static async Task<(bool, PortalGeniusProject)> Open(LocalStore store, LocalDatabaseProjectService projects, DatabaseProject project)
    {
        // The three steps run in sequence: the analysis works on the downloaded content and the
        // save writes the analysed result.
        var loader = new ProjectDataLoader(project);
        await loader.LoadDataFromPortal();
        await loader.PerformAnalysis();
        await loader.SaveDataToTheDatabase(projects);
        // Succes is read after the save, and the returned content comes from the database through
        // ContentReader rather than from the loader, so the assertions test the stored copy; after
        // a failed load the read gives null.
        return (loader.Succes, await new ContentReader(projects, store.DataService).ReadData(project.Id));
    }

    /// <summary>
    /// Parses a raw JSON reply and returns one top-level property through System.Text.Json's
    /// explicit string conversion; a missing key gives null.
    /// </summary>
    private static string Json(string text, string key) => (string)System.Text.Json.Nodes.JsonNode.Parse(text)[key];

    [Fact]
    public async Task Enterprise_project_with_a_password_is_downloaded_saved_and_read_back()
    {
        using var store = new LocalStore();
        var (projects, project) = EnterpriseProject(store);

        var (success, result) = await Open(store, projects, project);

        Assert.True(success);
        Assert.Equal((ArcGISPortalType.ArcGISEnterprise, "https://localhost/portal"), (result.PortalType, result.PortalUri.ToString()));
        Assert.Equal(new[] { "/Infrastructure", "/Nature", "/Nature/Parks" }, result.Categories);
        var data = result.Data;
        // Ids are sorted before comparing, because the read-back order is not part of what is
        // checked.
        Assert.Equal(new[] { Parks, ParksMap, ParksViewer, EmptyMap, OldBasemapMap, Retired, "a1000000000000000000000000000007" }, data.Items.Select(x => x.Id).Order());
        Assert.DoesNotContain(data.Items, x => x.IsExternalItem);
        // Users (esri_* dropped) keep their decrypted details and custom role names.
        Assert.Equal(new[] { "admin", "asmith", "jdoe" }, data.Users.Select(x => x.Username).Order());
        var asmith = data.Users.Single(x => x.Username == "asmith");
        Assert.Equal(("Map viewer", "asmith@example.org", "Ann Smith", "Viewer", false), (asmith.Role, asmith.EmailAddress, asmith.Name, asmith.LicenseType, asmith.IsExternalUser));
        var parksTeam = data.Groups.Single(x => x.Title == "Parks team");
        Assert.Equal(new[] { Parks, ParksMap, ParksViewer }, parksTeam.Items.Select(x => x.Id).Order());
        // The owner, admin, is also the group's single manager, and jdoe its single member.
        Assert.Equal(("admin", "admin", "jdoe"), (parksTeam.Owner.Username, parksTeam.Managers.Single().User.Username, parksTeam.Members.Single().User.Username));
        // Service information from the server: layers, record counts, attachments, webhooks.
        var parks = data.Items.Single(x => x.Id == Parks);
        // Each tuple is (name, record count, attachment count): Trails has five records and no
        // attachments.
        Assert.Equal(new[] { ("Parks", 3, 3), ("Trails", 5, 0) }, parks.Layers.Select(x => (x.Name, x.RecordCount, x.AttachmentsCount)));
        Assert.True(parks.HasWebhooks);
        // relatedItems links (Map2Service, WMA2Code) become dependencies.
        Assert.Contains(data.Items.Single(x => x.Id == ParksMap).Relationships, x => x.ToEntityID == Parks && x.EntityRelationshipType == PortalGeniusEntityRelationshipType.ItemId && x.RelationshipType == PortalGeniusRelationshipType.Dependency);
        Assert.Contains(data.Items.Single(x => x.Id == ParksViewer).Relationships, x => x.ToEntityID == ParksMap && x.EntityRelationshipType == PortalGeniusEntityRelationshipType.ItemId);
    }

    [Fact]
    public async Task Online_project_with_a_refresh_token_is_downloaded_saved_read_back_and_shown_in_the_json_viewer()
    {
        using var store = new LocalStore();
        // An Online portal has no web adaptor, and its only credential here is the refresh token;
        // no access token is set.
        var (projects, project) = NewProject(store, new PortalGeniusPortal { PortalUrl = "testorg", Description = "Online", ArcGISPortalType = ArcGISPortalType.ArcGISOnline }, "rt-testorg-admin");

        var (success, result) = await Open(store, projects, project);

        Assert.True(success);
        var data = result.Data;
        Assert.Equal(new[] { "b2000000000000000000000000000001", "b2000000000000000000000000000002" }, data.Items.Select(x => x.Id).Order());
        Assert.Equal(new[] { "testorg_admin", "viewer_testorg" }, data.Users.Select(x => x.Username).Order());
        Assert.Equal(2, data.Groups.Single(x => x.Title == "Tree team").Items.Count);
        Assert.Equal(42, data.Items.Single(x => x.Title == "Trees").Layers.Single().RecordCount);
        // The portal content is stored as cleaned: a feature service with the "View Service" keyword is a view.
        Assert.True(new ArcGISDataReader(store.DataService, project.Id).GetData().Items.Single(x => x.Title == "Trees").IsView);
        Assert.Contains(data.Items.Single(x => x.Title == "Trees map").Relationships, x => x.ToEntityID == "b2000000000000000000000000000001" && x.EntityRelationshipType == PortalGeniusEntityRelationshipType.ItemId);

        // JsonViewerViewModel.GetMetadata: a portal built from the read-back project, signed in with its refresh token.
        var portal = new ArcGISPortal(new ArcGISPortalSettings { PortalType = result.PortalType, PortalUri = new Uri($"{result.PortalUri}/sharing/rest"), RefreshToken = result.RefreshToken }, new ArcGISDataRetrieverSettings());
        // Each getter returns the entity's raw JSON, and one property of it is compared.
        Assert.Equal("Trees map", Json(portal.GetItem("b2000000000000000000000000000002"), "title"));
        Assert.Equal("Victor Viewer", Json(portal.GetUser("viewer_testorg"), "fullName"));
        Assert.Equal("Tree team", Json(portal.GetGroup("9b000000000000000000000000000001"), "title"));
    }

    [Fact]
    public async Task Analyses_mark_broken_dependencies_deprecated_basemaps_empty_maps_unavailable_services_and_service_locations()
    {
        using var store = new LocalStore();
        var (projects, project) = EnterpriseProject(store);
        // Taken before opening, so the request checks below see only the traffic of this open.
        var requestsBefore = _server.Requests.Count;

        var (_, result) = await Open(store, projects, project);

        // Keys the items by id, which fails if an id comes back twice.
        var items = result.Data.Items.ToDictionary(x => x.Id);
        // A map using the retired service is in error; maps and apps on working services are fine.
        Assert.Equal((PortalGeniusItemState.Error, PortalGeniusItemState.Ok, PortalGeniusItemState.Ok), (items[OldBasemapMap].Status, items[ParksMap].Status, items[ParksViewer].Status));
        // The broken link is the map's item-id relationship to Retired, and it carries the
        // ServiceBroken status.
        Assert.Equal(PortalGeniusRelationshipStatus.ServiceBroken, items[OldBasemapMap].Relationships.Single(x => x.ToEntityID == Retired && x.EntityRelationshipType == PortalGeniusEntityRelationshipType.ItemId).Status);
        Assert.Equal((true, false), (items[OldBasemapMap].ContainsDeprecatedBaseMap, items[ParksMap].ContainsDeprecatedBaseMap));
        Assert.Equal((true, false), (items[EmptyMap].HasNoOperationalLayers, items[ParksMap].HasNoOperationalLayers));
        // ServiceUrlBroken is set on the retired service item itself, while the map that uses it
        // gets Error status.
        Assert.Equal((true, false), (items[Retired].ServiceUrlBroken, items[Parks].ServiceUrlBroken));

        // Service locations as stored: a url on one of the portal's servers is External (the code's "non-hosted"), any other
        // Hosted; only the External layer links are checked for availability.
        var stored = await new LocalDatabaseEntitiesService(project.Id).LoadContent(false);
        Assert.Equal(ServiceLocation.External, stored.Items.Single(x => x.EntityId == Parks).ServiceLocation);
        // The map's Service relationships keyed by layer title, which must be unique within the
        // map for ToDictionary.
        var layerLinks = stored.Items.Single(x => x.EntityId == OldBasemapMap).Relationships.Where(x => x.Type == PortalGeniusEntityRelationshipType.Service).ToDictionary(x => x.Title, x => x.ServiceLocation);
        Assert.Equal((ServiceLocation.External, ServiceLocation.Hosted), (layerLinks["Trails"], layerLinks["Partner trees"]));
        var requests = _server.Requests.Skip(requestsBefore).ToList();
        // The External Trails layer was requested as JSON from the server, and no request path
        // holds /Trees/.
        Assert.Contains("GET https://localhost/server/rest/services/Hosted/Parks/FeatureServer/1?f=json", requests);
        Assert.DoesNotContain(requests, x => x.Contains("/Trees/"));
    }

    [Fact]
    public void Service_checks_report_an_error_answer_and_a_failed_download_as_broken()
    {
        using var store = new LocalStore();
        // A public item that carries only a service url, which is all the validators are given
        // here.
        DatabaseItem Service(string url) => new() { ServiceUrl = new Uri(url), Access = PortalGeniusAccessType.Public };

        // A url below the server that it does not hold answers {"error":{"code":404,...}}; a url off the server answers HTTP 404.
        Assert.True(new SceneServiceValidator(null).IsInValid(Service("https://localhost/server/rest/services/Gone/SceneServer")));
        Assert.True(new FeatureServiceValidator(null).IsInValid(Service("https://localhost/nowhere/FeatureServer")));
        // A working Online url gives false, so a true result above comes from the answer and not
        // from every url.
        Assert.False(new FeatureServiceValidator(null).IsInValid(Service("https://testorg.maps.arcgis.com/testorgid0000001/arcgis/rest/services/Trees/FeatureServer")));
    }

    [Fact]
    public async Task Wrong_password_and_a_portal_answering_with_an_error_object_load_nothing()
    {
        // Enterprise() serves only for its PortalUri here; nothing is registered or stored.
        var login = new TokenGenerator(Enterprise().PortalUri).CreatePortalAccesToken("admin", "wrong-pass".ToSecureString());
        // A rejected password comes back as an error message with no token, not as an exception.
        Assert.Equal(("Unable to generate token.", null), (login.ErrorMessage, login.AccessToken));

        // A token the portal does not know: portals/self answers {"error":{"code":498,...}} and the load stops before any write.
        using var store = new LocalStore();
        var (projects, project) = NewProject(store, Enterprise());
        // A token the portal never issued, set directly instead of through a login.
        project.AccessToken = "0123456789abcdef";
        var (success, result) = await Open(store, projects, project);

        Assert.False(success);
        Assert.Null(result);
        // The reloaded project still has DefaultLoginDate as LastLogin.
        Assert.Equal(DatabaseProject.DefaultLoginDate, projects.LoadProject(project.Id).LastLogin);
    }

    /// <summary>
    /// Newtonsoft fills only the properties present in the JSON; the next test adds to Tables
    /// straight after, so it exists after deserialising.
    /// </summary>
    private static ArcGISItem Item(string json) => Newtonsoft.Json.JsonConvert.DeserializeObject<ArcGISItem>(json);

    [Fact]
    public async Task Content_without_users_groups_keywords_or_a_table_converts_and_an_external_item_in_two_groups_is_kept_once()
    {
        // An unrecognised type string converts to PortalGeniusItemType.Unknown instead of failing.
        var unknown = Item("""{ "id": "c1", "owner": "admin", "type": "Brand New Type" }""");
        var service = Item("""{ "id": "c2", "owner": "admin", "type": "Feature Service" }""");
        // The null table entry is dropped: the converted service has zero tables.
        service.Tables.Add(null);
        // Users, Groups and keywords are left at their defaults, so conversion must work without
        // them.
        var converted = await new ArcGISDataToDatabasePortalGeniusEntitiesConverter(new ArcGISPortalContent { Items = [unknown, service], DataIsModified = true }).ConvertArcGisContentToDatabaseContent();
        Assert.Equal((PortalGeniusItemType.Unknown, 0), (converted.Items[0].Type, converted.Items[1].Tables.Count));

        var shared = Item("""{ "id": "c3", "owner": "partner", "type": "Web Map" }""");
        var member = new ArcGISGroupMember { Username = "partner", MemberType = ArcGISGroupMemberType.Member };
        // Both groups hold the same item object and member, and the item's owner is absent from
        // the empty Users list.
        var groups = new[] { "g1", "g2" }.Select(x => new ArcGISGroup { Id = x, Owner = "partner", Content = [shared], Members = [member] }).ToList();
        // Items is empty, so c3 can reach the result only through group content.
        converted = await new ArcGISDataToDatabasePortalGeniusEntitiesConverter(new ArcGISPortalContent { Items = [], Users = [], Groups = groups, DataIsModified = true }).ConvertArcGisContentToDatabaseContent();
        // The item shared by two groups appears once.
        Assert.Equal(new[] { "c3" }, converted.Items.Select(x => x.EntityId));
    }

    [Fact]
    public void Server_tokens_are_kept_per_server()
    {
        // Built from the Online refresh token and the Online sharing url, with the second argument
        // null.
        var token = new TokenInformation("rt-testorg-admin", null, new Uri("https://testorg.maps.arcgis.com/sharing/rest"));
        var first = token.GetServerToken(new Uri("https://localhost/server/rest/services/Hosted/Parks/FeatureServer"));

        Assert.NotNull(first);
        // A layer url under the same service returns the same token, so tokens are kept per
        // server, not per url.
        Assert.Equal(first, token.GetServerToken(new Uri("https://localhost/server/rest/services/Hosted/Parks/FeatureServer/1")));
        // A url on another host gets a different token.
        Assert.NotEqual(first, token.GetServerToken(new Uri("https://testorg.maps.arcgis.com/arcgis/rest/services/Trees/FeatureServer")));
    }

    [Fact]
    public void A_single_layer_url_gives_its_service_and_a_token_url_is_valid()
    {
        // The trailing /0 is removed while the leading 0 of 0Roads stays, so only the last path
        // segment is taken as the layer index.
        Assert.Equal("https://localhost/server/rest/services/0Roads/MapServer", new Uri("https://localhost/server/rest/services/0Roads/MapServer/0").GetServiceUrlOfSingleLayer().ToString());
        // A generateToken url under sharing/rest passes the TokenUrl check.
        Assert.True("https://localhost/portal/sharing/rest/generateToken".IsValid(UrlType.TokenUrl));
    }
}
