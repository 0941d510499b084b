/*
 * Gives each test a throwaway store set up as the app starts. LocalStore creates a unique
 * temporary folder, migrates a SQLite database there and creates the disk data service. It then
 * registers both in the MvvmCross container and sets the proxy information. Dispose closes the
 * database, clears pooled SQLite connections and deletes the folder. StartTests checks that a
 * portal written through the registered database can be read through a second connection to the
 * same folder.
 */
using gardaNix.PortalGenius.Database;
using gardaNix.PortalGenius.Database.Domain;
using gardaNix.PortalGenius.DataServices;
using gardaNix.PortalGenius.Desktop.Controls.Settings;
using gardaNix.PortalGenius.Domain;
using gardaNix.PortalGenius.Domain.ArcGIS;
using Microsoft.EntityFrameworkCore;
using MvvmCross;
using MvvmCross.IoC;

namespace gardaNix.PortalGenius.Tests;

/// <summary>
/// A temporary folder holding a migrated database and the raw JSON store, registered in the container as App() does.
/// </summary>
public sealed class LocalStore : IDisposable
{
    public LocalStore()
    {
        Directory.CreateDirectory(Folder);
        Database = new PortalGeniusLocalDatabase(Folder);
        Database.Database.Migrate();
        DataService = new LocalDiskPortalDataService(Folder);
        MvxIoCProvider.Initialize(null);
        Mvx.IoCProvider.RegisterSingleton<IPortalGeniusLocalDatabase>(Database);
        Mvx.IoCProvider.RegisterSingleton<IPortalDataService>(DataService);
        // StartTests resolves ProxyInformation from the container after this call and expects
        // UseProxy to be false.
        ProxyInformationHelper.SetProxyInformation();
    }

    /// <summary>
    /// A new GUID per instance keeps the stores of successive tests apart; the property initializer
    /// runs before the constructor body, so Folder is set by the time it is created.
    /// </summary>
    public string Folder { get; } = Path.Combine(Path.GetTempPath(), "pg-tests-" + Guid.NewGuid().ToString("N"));

    public PortalGeniusLocalDatabase Database { get; }

    public LocalDiskPortalDataService DataService { get; }

    public void Dispose()
    {
        Database.Dispose();
        // Pooled SQLite connections can hold the database file open; clearing them lets the
        // recursive delete remove the folder.
        Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
        Directory.Delete(Folder, true);
    }
}

public class StartTests
{
    [Fact]
    public void Start_migrates_the_database_and_registers_the_services()
    {
        using var store = new LocalStore();

        Assert.False(Mvx.IoCProvider.Resolve<ProxyInformation>().UseProxy);
        var portals = new LocalDatabasePortalService(Mvx.IoCProvider.Resolve<IPortalGeniusLocalDatabase>());
        portals.RegisterPortal(new PortalGeniusPortal { PortalUrl = "localhost", PortalWebAdaptor = "portal", Description = "Enterprise", ArcGISPortalType = ArcGISPortalType.ArcGISEnterprise, Version = "11.1" });

        // A second database over the same folder shows that the portal reached disk and was not
        // only held by the first context.
        using var reopened = new PortalGeniusLocalDatabase(store.Folder);
        Assert.Equal("Enterprise", Assert.Single(reopened.Portals).Description);
        // The database file is created under gardaNix/PortalGenius inside the store folder.
        Assert.True(File.Exists(Path.Combine(store.Folder, "gardaNix", "PortalGenius", "PortalGenius_2022_1.db")));
    }
}
