/*
 * Entity Framework Core context backed by a SQLite file under a per-user folder. The constructor
 * makes sure the gardaNix and PortalGenius directories exist and fixes the database file path.
 * OnConfiguring later hands that path to the SQLite provider, so the folders already exist when a
 * connection is opened. The DbSet properties expose the stored tables, and two helpers rebuild and
 * compact the file or detach tracked entities.
 */
using System;
using System.IO;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using gardaNix.PortalGenius.Database.Domain;
using log4net;

namespace gardaNix.PortalGenius.Database
{
    /// <summary>
    /// This provides access to all objects returned by the PortalGenius website.
    /// </summary>
    public class PortalGeniusLocalDatabase : DbContext, IPortalGeniusLocalDatabase
    {
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Set once in the constructor and read by OnConfiguring to build the connection string.
        /// </summary>
        private readonly string _databasePath;

        /// <summary>
        /// Defaults the root to the current user's local application data folder.
        /// </summary>
        public PortalGeniusLocalDatabase()
            : this(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData))
        {
        }

        /// <summary>
        /// This should be the only constructor called (directly) in the application.
        /// </summary>
        internal PortalGeniusLocalDatabase(string directory)
        {
            var folder = Path.Combine(directory, "gardaNix");
            // Each level is checked and created separately so that the log records every folder
            // actually created; folders that already exist are left untouched.
            if (!Directory.Exists(folder))
            {
                _log.Info($"create directory for database: {folder}");
                Directory.CreateDirectory(folder);
            }

            folder = Path.Combine(folder, "PortalGenius");
            if (!Directory.Exists(folder))
            {
                _log.Info($"create directory for database: {folder}");
                Directory.CreateDirectory(folder);
            }

            // The path is rebuilt from the original directory rather than from the folder
            // variable, so it always ends in gardaNix/PortalGenius/PortalGenius_2022_1.db under
            // the given directory.
            _databasePath = Path.Combine(directory, "gardaNix", "PortalGenius", "PortalGenius_2022_1.db");
        }

        public DbSet<PortalGeniusPortal> Portals { get; set; }
        public DbSet<DatabaseProject> Projects { get; set; }

        /// <summary>
        /// Gets or sets a list of all PortalGeniusEntityRelationships.
        /// </summary>
        public DbSet<DatabaseEntityRelationship> PortalGeniusEntityRelationships { get; set; }
        public DbSet<DatabaseProjectContent> PortalContents { get; set; }
        public DbSet<DatabaseUser> PortalGeniusUser { get; set; }
        public DbSet<DatabaseUserFolder> PortalGeniusUserFolders { get; set; }
        public DbSet<DatabaseItem> PortalGeniusItem { get; set; }
        public DbSet<DatabaseGroup> PortalGeniusGroup { get; set; }
        public DbSet<DatabaseGroupItem> PortalGeniusGroupItems { get; set; }
        public DbSet<DatabaseGroupUser> PortalGeniusGroupUsers { get; set; }
        public DbSet<DatabaseServiceLayer> PortalGeniusServiceLayers { get; set; }
        public DbSet<DatabaseServiceTable> PortalGeniusServiceTables { get; set; }
        public DbSet<DatabaseTag> PortalGeniusTag { get; set; }
        public DbSet<DatabaseServiceItemField> DatabaseServiceItemFields { get; set; }
        public DbSet<DatabaseServiceWebHook> PortalGeniusWebHooks { get; set; }
        public DbSet<DatabaseServiceAttachment> PortalGeniusAttachments { get; set; }
        public DbSet<DatabaseSetting> Settings { get; set; }
        public DbSet<DatabaseCategory> Categories { get; set; }

        public void ReIndexAndVacuum()
        {
            // REINDEX rebuilds every index, then VACUUM rewrites the file to reclaim free pages.
            // SQLite refuses VACUUM while a transaction is open on this connection.
            Database.ExecuteSqlRaw("REINDEX");
            Database.ExecuteSqlRaw("VACUUM");
        }

        public void ClearTrackedEntities()
        {
            // Detaches every tracked entity, so later queries load fresh instances; unsaved
            // changes on those entities are dropped.
            ChangeTracker.Clear();
        }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // With the provider's default open mode, SQLite creates the file on first connection
            // if it is missing.
            optionsBuilder.UseSqlite
            (
                $"Filename={_databasePath}",
                options =>
                {
                    // Migrations are looked up in the assembly that contains this context.
                    options.MigrationsAssembly(Assembly.GetExecutingAssembly().FullName);
                }
            );

            base.OnConfiguring(optionsBuilder);
        }

        /// <summary>
        /// No explicit mapping is added, so the model comes from EF Core conventions applied to the
        /// DbSet entity types.
        /// </summary>
        protected override void OnModelCreating(ModelBuilder modelBuilder) { }
    }
}
