/*
 * Contract for the local database context, with one DbSet per stored entity. It also mirrors the
 * DbContext members for tracking and saving, plus two maintenance calls. Changes made through Add,
 * Update, Remove or Attach only mark entities as tracked; nothing is written until SaveChanges
 * runs.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Infrastructure;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using gardaNix.PortalGenius.Database.Domain;

namespace gardaNix.PortalGenius.Database
{
    public interface IPortalGeniusLocalDatabase
    {
        /// <summary>
        /// The set names differ from the entity class names; for example, PortalContents holds
        /// DatabaseProjectContent rows.
        /// </summary>
        DbSet<PortalGeniusPortal> Portals { get; set; }
        DbSet<DatabaseProject> Projects { get; set; }
        DbSet<DatabaseEntityRelationship> PortalGeniusEntityRelationships { get; set; }

        /// <summary>
        /// Rows loaded here carry only their mapped columns. EF Core builds them through the
        /// parameterless constructor, so Items, Users and Groups come back empty.
        /// </summary>
        DbSet<DatabaseProjectContent> PortalContents { get; set; }
        DbSet<DatabaseItem> PortalGeniusItem { get; set; }
        DbSet<DatabaseUser> PortalGeniusUser { get; set; }
        DbSet<DatabaseUserFolder> PortalGeniusUserFolders { get; set; }
        DbSet<DatabaseGroup> PortalGeniusGroup { get; set; }
        DbSet<DatabaseGroupItem> PortalGeniusGroupItems { get; set; }
        DbSet<DatabaseGroupUser> PortalGeniusGroupUsers { get; set; }
        DbSet<DatabaseServiceLayer> PortalGeniusServiceLayers { get; set; }
        DbSet<DatabaseServiceTable> PortalGeniusServiceTables { get; set; }
        DbSet<DatabaseServiceItemField> DatabaseServiceItemFields { get; set; }
        DbSet<DatabaseTag> PortalGeniusTag { get; set; }
        DbSet<DatabaseServiceWebHook> PortalGeniusWebHooks { get; set; }
        DbSet<DatabaseServiceAttachment> PortalGeniusAttachments { get; set; }
        DbSet<DatabaseSetting> Settings { get; set; }
        DbSet<DatabaseCategory> Categories { get; set; }

        /// <summary>
        /// Gives access to transactions, migrations and raw SQL on the underlying connection.
        /// </summary>
        DatabaseFacade Database { get; }

        /// <summary>
        /// The NotNull attribute marks these entity arguments as expected to be non-null for
        /// nullability analysis.
        /// </summary>
        EntityEntry<TEntity> Add<TEntity>([NotNull] TEntity entity) where TEntity : class;
        EntityEntry<TEntity> Update<TEntity>([NotNull] TEntity entity) where TEntity : class;
        EntityEntry<TEntity> Remove<TEntity>([NotNull] TEntity entity) where TEntity : class;
        EntityEntry<TEntity> Entry<TEntity>([NotNull] TEntity entity) where TEntity : class;
        EntityEntry<TEntity> Attach<TEntity>([NotNull] TEntity entity) where TEntity : class;
        void RemoveRange(IEnumerable<object> entities);
        /// <summary>
        /// Returns the number of state entries written to the database.
        /// </summary>
        int SaveChanges();

        void ClearTrackedEntities();
        void ReIndexAndVacuum();
    }
}
