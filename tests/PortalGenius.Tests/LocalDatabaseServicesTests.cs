/*
 * Replays, against a fresh LocalStore for each test, the calls that the settings, portal and
 * project screens make on the local database services. Proxy settings are saved as four named
 * values and then loaded into the ProxyInformation held by the MvvmCross container, which
 * ProxyHelper reads. Portals must be registered before projects are added on them, and
 * deregistering a portal also takes away its projects and their stored content.
 */
using gardaNix.PortalGenius.ArcGIS.Domain;
using gardaNix.PortalGenius.Database.Domain;
using gardaNix.PortalGenius.DataServices;
using gardaNix.PortalGenius.Desktop.Controls.Settings;
using gardaNix.PortalGenius.Domain;
using gardaNix.PortalGenius.Domain.ArcGIS;
using gardaNix.PortalGenius.Domain.ArcGIS.Database;
using gardaNix.PortalGenius.Library;
using gardaNix.PortalGenius.Library.Services;
using MvvmCross;

namespace gardaNix.PortalGenius.Tests;

/// <summary>
/// Settings, portals and projects in the local database, called in the order the settings, portals and projects screens call them.
/// </summary>
public class LocalDatabaseServicesTests
{
    [Fact]
    public void Saved_proxy_settings_give_the_proxy_and_none_when_switched_off()
    {
        using var store = new LocalStore();
        var settings = new LocalDatabaseSettingsService(store.Database);

        SaveProxyInformation(settings, "http://proxy.local", true, 8080, "localhost;intra.local");
        // ProxyInformation comes from the process-wide MvvmCross container, where
        // SetProxyInformation left it.
        var info = Mvx.IoCProvider.Resolve<ProxyInformation>();
        Assert.Equal(("http://proxy.local", "8080"), (info.Address, info.Port));
        // The bypass setting is split on ";" into separate host names.
        Assert.Equal(new[] { "localhost", "intra.local" }, info.ExceptAddresses);
        var proxy = ProxyHelper.GetProxy();
        // Address and port are joined into one URI, which gains a trailing slash.
        Assert.Equal(new Uri("http://proxy.local:8080/"), proxy.Address);
        Assert.True(proxy.IsBypassed(new Uri("http://localhost/")));

        SaveProxyInformation(settings, null, false, 1, "");
        // With use switched off, GetProxy gives null whatever the other settings hold.
        Assert.Null(ProxyHelper.GetProxy());
    }

    [Fact]
    public void Portals_are_registered_updated_and_deregistered_with_their_projects()
    {
        using var store = new LocalStore();
        var portals = new LocalDatabasePortalService(store.Database);
        portals.RegisterPortal(Portal(ArcGISPortalType.ArcGISEnterprise, "gis.example.com"));
        var project = AddProject(store, "Inventory");

        // as ArcGISPortal.SavePortalVersion after a sync
        var portal = portals.GetPortalByProjectID(project.Id);
        portal.Version = "11.3";
        portals.UpdatePortal(portal);
        // A new service instance reads the new version, so UpdatePortal saved it to the database
        // and did not just change the object in memory.
        Assert.Equal("11.3", new LocalDatabasePortalService(store.Database).PortalRegistrations.Single().Version);

        portals.DeregisterPortal(portals.PortalRegistrations.Single());
        Assert.Empty(portals.PortalRegistrations);
        // Deregistering the only portal also removes the project made on it.
        Assert.Empty(store.Database.Projects);
    }

    [Fact]
    public void Projects_are_added_edited_loaded_and_deleted_with_their_folder()
    {
        using var store = new LocalStore();
        new LocalDatabasePortalService(store.Database).RegisterPortal(Portal(ArcGISPortalType.ArcGISOnline, "testorg"));
        var projects = new LocalDatabaseProjectService(store.Database, new VersionService());
        var added = AddProject(store, "Inventory");

        // as EditProjectDialogViewModel on a project of the list
        var listed = projects.Projects.Single();
        listed.Name = "Inventory 2";
        listed.AlwaysSyncOnOpenProject = false;
        // The edit goes through the object taken from the Projects list, as the dialog does.
        projects.EditProject(listed);

        // as ProjectsViewModel.OpenPortalGeniusProject
        var loaded = projects.LoadProject(added.Id);
        Assert.Equal(("Inventory 2", false, "testorg"), (loaded.Name, loaded.AlwaysSyncOnOpenProject, loaded.ArcGisPortal.PortalUrl));
        // The refresh token is stored encrypted, and DecryptString gives back the plain value.
        Assert.NotEqual("refresh-token", loaded.RefreshToken);
        Assert.Equal("refresh-token", EncryptionHelper.DecryptString(loaded.RefreshToken));

        // as ProjectsViewModel.DeleteProjectFromDatabase
        store.DataService.AddProject(added.Id, new List<ArcGISJSONObject> { new() { EntityId = "a1", Type = ArcGISJSONObjectType.Item, Data = "{}" } });
        Assert.Single(store.DataService.LoadProject(added.Id));
        // Both calls are needed: DeleteProject removes the database row, and the DataService call
        // removes the project's JSON folder under the store folder.
        projects.DeleteProject(loaded);
        store.DataService.DeleteProject(loaded.Id);
        Assert.Empty(projects.Projects);
        Assert.False(Directory.Exists(Path.Combine(store.Folder, "gardaNix", "PortalGenius", "ArcGIS json", loaded.Id.ToString())));
    }

    [Fact]
    public void A_registered_portal_is_a_duplicate_and_deregistering_removes_only_its_own_projects_and_content()
    {
        using var store = new LocalStore();
        var portals = new LocalDatabasePortalService(store.Database);
        portals.RegisterPortal(Portal(ArcGISPortalType.ArcGISEnterprise, "gis.example.com"));
        portals.RegisterPortal(Portal(ArcGISPortalType.ArcGISOnline, "testorg"));

        // as CreateNewPortalViewModel.CanSavePortal: same type and URL is a duplicate, whatever the description
        var registered = portals.PortalRegistrations.ToList();
        var comparer = new DatabasePortalComparer();
        // The comparer matches on portal type and URL only, so a different description still
        // counts as a duplicate, while a change of type or URL does not.
        Assert.Contains(Portal(ArcGISPortalType.ArcGISEnterprise, "gis.example.com", "Other"), registered, comparer);
        Assert.DoesNotContain(Portal(ArcGISPortalType.ArcGISOnline, "gis.example.com"), registered, comparer);
        Assert.DoesNotContain(Portal(ArcGISPortalType.ArcGISEnterprise, "gis2.example.com"), registered, comparer);

        var enterpriseProject = AddProject(store, "Enterprise", registered[0]);
        AddProject(store, "Online", registered[1]);
        // Only the Enterprise project gets content, so PortalContents must be empty once its
        // portal is gone.
        new LocalDatabaseEntitiesService(enterpriseProject.Id).AddContent(new DatabaseProjectContent { Items = new(), Users = new(), Groups = new() });
        // Deregistering the first portal removes that portal, its project and its content, and
        // leaves the Online portal and its project in place.
        portals.DeregisterPortal(registered[0]);

        Assert.Equal("testorg", portals.PortalRegistrations.Single().PortalUrl);
        Assert.Equal("Online", store.Database.Projects.Single().Name);
        Assert.Empty(store.Database.PortalContents);
    }

    /// <summary>As SettingsViewModel.SaveProxyInformation.</summary>
    private static void SaveProxyInformation(ISettingsService settings, string address, bool useProxy, int port, string bypass)
    {
        settings.SaveSettings(new DatabaseSetting { Name = SettingNames.ProxyAddress, Value = address });
        settings.SaveSettings(new DatabaseSetting { Name = SettingNames.ProxyUse, Value = useProxy.ToString() });
        settings.SaveSettings(new DatabaseSetting { Name = SettingNames.ProxyPort, Value = port.ToString() });
        settings.SaveSettings(new DatabaseSetting { Name = SettingNames.ExceptAddresses, Value = bypass });
        // Runs after all four settings are saved, since it reads them back to build the
        // ProxyInformation.
        ProxyInformationHelper.SetProxyInformation();
    }

    /// <summary>As PortalSelectorViewModel and CreateNewPortalViewModel build the registration.</summary>
    private static PortalGeniusPortal Portal(ArcGISPortalType type, string url, string description = "Portal") =>
        new() { ArcGISPortalType = type, PortalUrl = url, PortalWebAdaptor = type == ArcGISPortalType.ArcGISOnline ? null : "portal", Description = description };

    /// <summary>As CreateProjectsViewModel.SaveProject and NewProjectViewModel after a sign-in, on the first (or given) registered portal.</summary>
    private static DatabaseProject AddProject(LocalStore store, string name, PortalGeniusPortal portal = null)
    {
        var project = new DatabaseProject
        {
            ProjectType = PortalGeniusProjectType.Analyzer,
            Name = name,
            ArcGisPortal = portal ?? new LocalDatabasePortalService(store.Database).PortalRegistrations.First(),
            AlwaysSyncOnOpenProject = true,
            RefreshToken = "refresh-token",
            RefreshTokenDateTime = DateTime.Now,
            UserName = "publisher",
            AuthenticationMethod = AuthenticationMethod.OAuth2,
        };
        new LocalDatabaseProjectService(store.Database, new VersionService()).AddProject(project);
        // Callers then use the returned project's Id, which the tests rely on AddProject to fill
        // in.
        return project;
    }
}
