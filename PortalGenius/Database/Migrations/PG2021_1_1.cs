/*
 * Builds the whole SQLite schema in one step: Up creates eighteen tables and then their indexes,
 * and Down drops the same eighteen. Every table but Settings has an autoincrementing integer key,
 * and twelve of them carry a ProjectContentsId column. There are only three foreign keys: Projects
 * to Portals and ProjectContents to Projects, both cascading, and PortalGeniusWebHooks to Items.
 * Other link columns, such as ItemId, GroupId, EntityId, UserId, PortalId and ProjectContentsId,
 * are plain columns with at most an index, so the database does not check them. Tables are created
 * principals first and dropped dependents first, so each foreign key always has its target table.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace gardaNix.PortalGenius.Database.Migrations
{
    /// <inheritdoc />
    public partial class PG2021_1_1 : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Categories belong to a portal through PortalId rather than to a project; that column
            // is indexed but is not a foreign key, so removing a portal leaves its categories in
            // place.
            migrationBuilder.CreateTable(
                name: "Categories",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Name = table.Column<string>(type: "TEXT", nullable: false),
                    PortalId = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    // Sqlite:Autoincrement makes Id an INTEGER PRIMARY KEY AUTOINCREMENT column,
                    // so SQLite never reuses an id after its row is deleted; the same holds for
                    // every autoincrement key in this migration.
                    table.PrimaryKey("PK_Categories", x => x.Id);
                });

            // Field descriptions of a service item. ItemId is required text and is the indexed
            // lookup column, while ProjectId and ServiceItemId are plain integers with neither an
            // index nor a foreign key. Nullable and Editable are bools stored as INTEGER 0 or 1,
            // the form every bool column here takes.
            migrationBuilder.CreateTable(
                name: "DatabaseServiceItemFields",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    ItemId = table.Column<string>(type: "TEXT", nullable: false),
                    ProjectId = table.Column<int>(type: "INTEGER", nullable: false),
                    ServiceItemId = table.Column<int>(type: "INTEGER", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    Type = table.Column<string>(type: "TEXT", nullable: true),
                    Alias = table.Column<string>(type: "TEXT", nullable: true),
                    SqlType = table.Column<string>(type: "TEXT", nullable: true),
                    Nullable = table.Column<bool>(type: "INTEGER", nullable: false),
                    Editable = table.Column<bool>(type: "INTEGER", nullable: false),
                    Domain = table.Column<string>(type: "TEXT", nullable: true),
                    DefaultValue = table.Column<string>(type: "TEXT", nullable: true),
                    Length = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    // The key is the surrogate Id alone, so the same field name may appear any
                    // number of times for one ItemId.
                    table.PrimaryKey("PK_DatabaseServiceItemFields", x => x.Id);
                });

            // Each row links FromEntityId to ToEntityId within one ProjectContents. Both ends are
            // nullable text with no foreign key, so a relationship may name an entity that has no
            // row anywhere.
            migrationBuilder.CreateTable(
                name: "EntityRelationships",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Type = table.Column<int>(type: "INTEGER", nullable: false),
                    Url = table.Column<string>(type: "TEXT", nullable: true),
                    LayerId = table.Column<int>(type: "INTEGER", nullable: false),
                    EmbeddedContentType = table.Column<int>(type: "INTEGER", nullable: false),
                    DependencyTypeChanged = table.Column<bool>(type: "INTEGER", nullable: false),
                    DeprecatedBaseMap = table.Column<bool>(type: "INTEGER", nullable: false),
                    ProjectContentsId = table.Column<int>(type: "INTEGER", nullable: false),
                    Title = table.Column<string>(type: "TEXT", nullable: true),
                    SubTitle = table.Column<string>(type: "TEXT", nullable: true),
                    FromEntityId = table.Column<string>(type: "TEXT", nullable: true),
                    ToEntityId = table.Column<string>(type: "TEXT", nullable: true),
                    RelationshipType = table.Column<int>(type: "INTEGER", nullable: false),
                    Status = table.Column<int>(type: "INTEGER", nullable: false),
                    ServiceLocation = table.Column<int>(type: "INTEGER", nullable: false),
                    IsView = table.Column<bool>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    // Only Id is unique: because the composite index below is not unique, the same
                    // From/To pair can be stored more than once in one ProjectContents.
                    table.PrimaryKey("PK_EntityRelationships", x => x.Id);
                });

            // Pairs an item with a group within a ProjectContents. ItemId and GroupId are required
            // text, so they cannot be foreign keys to the integer Items.Id or Groups.Id.
            migrationBuilder.CreateTable(
                name: "GroupItems",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    ItemId = table.Column<string>(type: "TEXT", nullable: false),
                    GroupId = table.Column<string>(type: "TEXT", nullable: false),
                    ProjectContentsId = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    // Nothing here stops the same ItemId and GroupId from being stored twice for
                    // one ProjectContentsId.
                    table.PrimaryKey("PK_GroupItems", x => x.Id);
                });

            // Created and Modified are required DateTime values stored as TEXT, because SQLite has
            // no date storage class; the same holds for every DateTime column in this migration.
            migrationBuilder.CreateTable(
                name: "Groups",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Access = table.Column<int>(type: "INTEGER", nullable: false),
                    UserName = table.Column<string>(type: "TEXT", nullable: true),
                    Title = table.Column<string>(type: "TEXT", nullable: true),
                    IsFeatured = table.Column<bool>(type: "INTEGER", nullable: false),
                    ProjectContentsId = table.Column<int>(type: "INTEGER", nullable: false),
                    EntityId = table.Column<string>(type: "TEXT", nullable: true),
                    Created = table.Column<DateTime>(type: "TEXT", nullable: false),
                    Modified = table.Column<DateTime>(type: "TEXT", nullable: false),
                    Description = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // EntityId is nullable and not unique, so it does not pick out a single group
                    // row; only the integer Id does.
                    table.PrimaryKey("PK_Groups", x => x.Id);
                });

            // A user's membership in a group, identified by the text UserName and GroupId;
            // TypeOfMembership is a required integer with no check on its range.
            migrationBuilder.CreateTable(
                name: "GroupUsers",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    UserName = table.Column<string>(type: "TEXT", nullable: false),
                    TypeOfMembership = table.Column<int>(type: "INTEGER", nullable: false),
                    GroupId = table.Column<string>(type: "TEXT", nullable: false),
                    ProjectContentsId = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    // The key is Id only; GroupId gets an index further down, but UserName gets
                    // none.
                    table.PrimaryKey("PK_GroupUsers", x => x.Id);
                });

            // The widest table, which holds an item's data and its service settings as one flat
            // row. Size, NumberOfViews and AttachmentsSize are long 64-bit INTEGERs, and
            // ScoreCompleteness is a double stored as REAL. Categories is a single TEXT column,
            // not a link to the Categories table. LastCached, LastEditDate and LastSyncDate are
            // required, so every row must hold a value for them.
            migrationBuilder.CreateTable(
                name: "Items",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Access = table.Column<int>(type: "INTEGER", nullable: false),
                    Type = table.Column<int>(type: "INTEGER", nullable: false),
                    ServiceUrl = table.Column<string>(type: "TEXT", nullable: true),
                    Url = table.Column<string>(type: "TEXT", nullable: true),
                    UserName = table.Column<string>(type: "TEXT", nullable: true),
                    FolderId = table.Column<string>(type: "TEXT", nullable: true),
                    Title = table.Column<string>(type: "TEXT", nullable: true),
                    HasNoOperationalLayers = table.Column<bool>(type: "INTEGER", nullable: false),
                    IsView = table.Column<bool>(type: "INTEGER", nullable: false),
                    ContainsDeprecatedBaseMap = table.Column<bool>(type: "INTEGER", nullable: false),
                    ServiceUrlBroken = table.Column<bool>(type: "INTEGER", nullable: false),
                    IsFeatured = table.Column<bool>(type: "INTEGER", nullable: false),
                    IsExternalItem = table.Column<bool>(type: "INTEGER", nullable: false),
                    ServiceLocation = table.Column<int>(type: "INTEGER", nullable: false),
                    Status = table.Column<int>(type: "INTEGER", nullable: false),
                    LastCached = table.Column<DateTime>(type: "TEXT", nullable: false),
                    LastEditDate = table.Column<DateTime>(type: "TEXT", nullable: false),
                    LastSyncDate = table.Column<DateTime>(type: "TEXT", nullable: false),
                    HasVersionedData = table.Column<bool>(type: "INTEGER", nullable: false),
                    Capabilities = table.Column<string>(type: "TEXT", nullable: true),
                    SyncEnabled = table.Column<bool>(type: "INTEGER", nullable: false),
                    AllowOthersToQuery = table.Column<bool>(type: "INTEGER", nullable: false),
                    AllowOthersToUpdate = table.Column<bool>(type: "INTEGER", nullable: false),
                    AllowOthersToDelete = table.Column<bool>(type: "INTEGER", nullable: false),
                    AllowAnonymousToQuery = table.Column<bool>(type: "INTEGER", nullable: false),
                    AllowAnonymousToUpdate = table.Column<bool>(type: "INTEGER", nullable: false),
                    AllowAnonymousToDelete = table.Column<bool>(type: "INTEGER", nullable: false),
                    EnableEditorTracking = table.Column<bool>(type: "INTEGER", nullable: false),
                    EnableOwnershipAccessControl = table.Column<bool>(type: "INTEGER", nullable: false),
                    Size = table.Column<long>(type: "INTEGER", nullable: false),
                    EnableChangeTracking = table.Column<bool>(type: "INTEGER", nullable: false),
                    AllowGeometryUpdates = table.Column<bool>(type: "INTEGER", nullable: false),
                    EditingCreate = table.Column<bool>(type: "INTEGER", nullable: false),
                    EditingUpdate = table.Column<bool>(type: "INTEGER", nullable: false),
                    EditingDelete = table.Column<bool>(type: "INTEGER", nullable: false),
                    IsTiled = table.Column<bool>(type: "INTEGER", nullable: false),
                    NumberOfViews = table.Column<long>(type: "INTEGER", nullable: false),
                    ServiceItemId = table.Column<string>(type: "TEXT", nullable: true),
                    IsSingleLayer = table.Column<bool>(type: "INTEGER", nullable: false),
                    Categories = table.Column<string>(type: "TEXT", nullable: true),
                    Thumbnail = table.Column<string>(type: "TEXT", nullable: true),
                    LargeThumbnail = table.Column<string>(type: "TEXT", nullable: true),
                    MaxRecordCount = table.Column<int>(type: "INTEGER", nullable: false),
                    AttachmentsCount = table.Column<int>(type: "INTEGER", nullable: false),
                    AttachmentsSize = table.Column<long>(type: "INTEGER", nullable: false),
                    ScoreCompleteness = table.Column<double>(type: "REAL", nullable: false),
                    ProjectContentsId = table.Column<int>(type: "INTEGER", nullable: false),
                    EntityId = table.Column<string>(type: "TEXT", nullable: true),
                    Created = table.Column<DateTime>(type: "TEXT", nullable: false),
                    Modified = table.Column<DateTime>(type: "TEXT", nullable: false),
                    Description = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // Items.Id is the principal column of the only foreign key that targets this
                    // table, from PortalGeniusWebHooks.DatabaseItemId.
                    table.PrimaryKey("PK_Items", x => x.Id);
                });

            // Here the autoincrement key is AttachmentId, and Id is an ordinary required integer,
            // so two rows may share the same Id. ItemId together with LayerOfTableId forms the
            // indexed lookup.
            migrationBuilder.CreateTable(
                name: "PortalGeniusAttachments",
                columns: table => new
                {
                    AttachmentId = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    ItemId = table.Column<string>(type: "TEXT", nullable: false),
                    ProjectContentsId = table.Column<int>(type: "INTEGER", nullable: false),
                    LayerOfTableId = table.Column<int>(type: "INTEGER", nullable: false),
                    Id = table.Column<int>(type: "INTEGER", nullable: false),
                    Filename = table.Column<string>(type: "TEXT", nullable: true),
                    ContentType = table.Column<string>(type: "TEXT", nullable: true),
                    Size = table.Column<long>(type: "INTEGER", nullable: false),
                    Keywords = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // The key column is AttachmentId, not Id, and Id has no index, so a lookup by
                    // Id scans the table.
                    table.PrimaryKey("PK_PortalGeniusAttachments", x => x.AttachmentId);
                });

            // Portals is the root of the cascade chain: Projects point at it, and ProjectContents
            // point at Projects. PortalUrl and Description are required, while PortalWebAdaptor
            // and Version may be null.
            migrationBuilder.CreateTable(
                name: "Portals",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    PortalUrl = table.Column<string>(type: "TEXT", nullable: false),
                    Description = table.Column<string>(type: "TEXT", nullable: false),
                    ArcGISPortalType = table.Column<int>(type: "INTEGER", nullable: false),
                    PortalWebAdaptor = table.Column<string>(type: "TEXT", nullable: true),
                    Version = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // With SQLite foreign key enforcement on, deleting a portal removes its
                    // projects and, through them, their ProjectContents rows; for example, portal
                    // 3 with projects 10 and 11 loses both projects and both contents rows.
                    table.PrimaryKey("PK_Portals", x => x.Id);
                });

            // One row per layer of a service item in a ProjectContents. MinScale and MaxScale are
            // REAL; HasZ, HasM and IsDataVersioned are 0/1 integers; WKID is a required integer.
            migrationBuilder.CreateTable(
                name: "ServiceLayers",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    LayerId = table.Column<int>(type: "INTEGER", nullable: false),
                    Capabilities = table.Column<string>(type: "TEXT", nullable: true),
                    Description = table.Column<string>(type: "TEXT", nullable: true),
                    Alias = table.Column<string>(type: "TEXT", nullable: true),
                    LayerType = table.Column<string>(type: "TEXT", nullable: true),
                    GeometryType = table.Column<string>(type: "TEXT", nullable: true),
                    HasZ = table.Column<bool>(type: "INTEGER", nullable: false),
                    HasM = table.Column<bool>(type: "INTEGER", nullable: false),
                    MinScale = table.Column<double>(type: "REAL", nullable: false),
                    MaxScale = table.Column<double>(type: "REAL", nullable: false),
                    WKID = table.Column<int>(type: "INTEGER", nullable: false),
                    ItemId = table.Column<string>(type: "TEXT", nullable: false),
                    ProjectContentsId = table.Column<int>(type: "INTEGER", nullable: false),
                    IsDataVersioned = table.Column<bool>(type: "INTEGER", nullable: false),
                    AttachmentsCount = table.Column<int>(type: "INTEGER", nullable: false),
                    AttachmentsSize = table.Column<long>(type: "INTEGER", nullable: false),
                    GlobalIdField = table.Column<string>(type: "TEXT", nullable: true),
                    ObjectIdField = table.Column<string>(type: "TEXT", nullable: true),
                    TypeIdField = table.Column<string>(type: "TEXT", nullable: true),
                    RecordCount = table.Column<int>(type: "INTEGER", nullable: false),
                    LastEdit = table.Column<DateTime>(type: "TEXT", nullable: false),
                    UniqueField = table.Column<string>(type: "TEXT", nullable: true),
                    Name = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // ItemId and LayerId are not unique together, so the same layer can be stored
                    // twice for one item.
                    table.PrimaryKey("PK_ServiceLayers", x => x.Id);
                });

            // Has the same shape as ServiceLayers, with TableId in place of LayerId and without
            // Capabilities, Description, Alias, the layer and geometry types, HasZ, HasM, the
            // scales and WKID.
            migrationBuilder.CreateTable(
                name: "ServiceTables",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    TableId = table.Column<int>(type: "INTEGER", nullable: false),
                    ItemId = table.Column<string>(type: "TEXT", nullable: false),
                    ProjectContentsId = table.Column<int>(type: "INTEGER", nullable: false),
                    IsDataVersioned = table.Column<bool>(type: "INTEGER", nullable: false),
                    AttachmentsCount = table.Column<int>(type: "INTEGER", nullable: false),
                    AttachmentsSize = table.Column<long>(type: "INTEGER", nullable: false),
                    GlobalIdField = table.Column<string>(type: "TEXT", nullable: true),
                    ObjectIdField = table.Column<string>(type: "TEXT", nullable: true),
                    TypeIdField = table.Column<string>(type: "TEXT", nullable: true),
                    RecordCount = table.Column<int>(type: "INTEGER", nullable: false),
                    LastEdit = table.Column<DateTime>(type: "TEXT", nullable: false),
                    UniqueField = table.Column<string>(type: "TEXT", nullable: true),
                    Name = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // Id is the only unique column; TableId may repeat across items and across
                    // ProjectContents.
                    table.PrimaryKey("PK_ServiceTables", x => x.Id);
                });

            // A name-value store. Name is the text primary key, so each setting name exists once,
            // and inserting a second row with the same name fails instead of adding a copy. Value
            // may be null.
            migrationBuilder.CreateTable(
                name: "Settings",
                columns: table => new
                {
                    Name = table.Column<string>(type: "TEXT", nullable: false),
                    Value = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // Lookups by name go through the primary key; no extra index is created for
                    // this table.
                    table.PrimaryKey("PK_Settings", x => x.Name);
                });

            // One row per tag on an entity. EntityId and EntityType together name the tagged
            // entity, and neither is tied to another table by a key.
            migrationBuilder.CreateTable(
                name: "Tags",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    EntityId = table.Column<string>(type: "TEXT", nullable: true),
                    EntityType = table.Column<int>(type: "INTEGER", nullable: false),
                    Tag = table.Column<string>(type: "TEXT", nullable: true),
                    ProjectContentsId = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    // The Tag text may be null and has no index, so a search by tag value scans
                    // the table.
                    table.PrimaryKey("PK_Tags", x => x.Id);
                });

            // A user's folders per ProjectContents. All four data columns are required, and UserId
            // is text, not a foreign key to the integer Users.Id.
            migrationBuilder.CreateTable(
                name: "UserFolders",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    UserId = table.Column<string>(type: "TEXT", nullable: false),
                    ProjectContentsId = table.Column<int>(type: "INTEGER", nullable: false),
                    FolderId = table.Column<string>(type: "TEXT", nullable: false),
                    Title = table.Column<string>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    // The same FolderId may appear for several users or ProjectContents; only Id
                    // is unique.
                    table.PrimaryKey("PK_UserFolders", x => x.Id);
                });

            // One row per user in a ProjectContents. Name and e-mail exist only as the Encrypted
            // columns, while Privileges, Role and LicenseType are plain text, and LastLogin and
            // Level are required.
            migrationBuilder.CreateTable(
                name: "Users",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Username = table.Column<string>(type: "TEXT", nullable: true),
                    IsExternalUser = table.Column<bool>(type: "INTEGER", nullable: false),
                    EncryptedName = table.Column<string>(type: "TEXT", nullable: true),
                    EncryptedEmailAddress = table.Column<string>(type: "TEXT", nullable: true),
                    Privileges = table.Column<string>(type: "TEXT", nullable: true),
                    Role = table.Column<string>(type: "TEXT", nullable: true),
                    LicenseType = table.Column<string>(type: "TEXT", nullable: true),
                    LastLogin = table.Column<DateTime>(type: "TEXT", nullable: false),
                    Level = table.Column<int>(type: "INTEGER", nullable: false),
                    ProjectContentsId = table.Column<int>(type: "INTEGER", nullable: false),
                    EntityId = table.Column<string>(type: "TEXT", nullable: true),
                    Created = table.Column<DateTime>(type: "TEXT", nullable: false),
                    Modified = table.Column<DateTime>(type: "TEXT", nullable: false),
                    Description = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // Username is nullable and not unique, so the integer Id is the only identity
                    // the database enforces.
                    table.PrimaryKey("PK_Users", x => x.Id);
                });

            // Webhooks of a service item, created after Items because of its foreign key. ItemId
            // is required text, while DatabaseItemId is the nullable integer that points at
            // Items.Id. CreatedTime and LastUpdatedTime are long integers rather than DateTime
            // TEXT columns.
            migrationBuilder.CreateTable(
                name: "PortalGeniusWebHooks",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    ItemId = table.Column<string>(type: "TEXT", nullable: false),
                    ProjectContentsId = table.Column<int>(type: "INTEGER", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    Owner = table.Column<string>(type: "TEXT", nullable: true),
                    WebHookId = table.Column<string>(type: "TEXT", nullable: true),
                    GlobalId = table.Column<string>(type: "TEXT", nullable: true),
                    TenantId = table.Column<string>(type: "TEXT", nullable: true),
                    ServiceId = table.Column<string>(type: "TEXT", nullable: true),
                    Active = table.Column<bool>(type: "INTEGER", nullable: false),
                    HookUrl = table.Column<string>(type: "TEXT", nullable: true),
                    ServiceUrl = table.Column<string>(type: "TEXT", nullable: true),
                    CreatedTime = table.Column<long>(type: "INTEGER", nullable: false),
                    LastUpdatedTime = table.Column<long>(type: "INTEGER", nullable: false),
                    ChangeTypes = table.Column<string>(type: "TEXT", nullable: true),
                    DatabaseItemId = table.Column<int>(type: "INTEGER", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_PortalGeniusWebHooks", x => x.Id);
                    // No onDelete is given, so deleting an Items row does not cascade to its
                    // webhooks. A null DatabaseItemId is allowed and ties the webhook to no Items
                    // row.
                    table.ForeignKey(
                        name: "FK_PortalGeniusWebHooks_Items_DatabaseItemId",
                        column: x => x.DatabaseItemId,
                        principalTable: "Items",
                        principalColumn: "Id");
                });

            // Created after Portals and before ProjectContents because of the two cascading keys.
            // Name has maxLength 256, but its column type is plain TEXT, which SQLite does not
            // limit. LastLogin, RefreshTokenDateTime and OldestPortalGeniusEntityDateTime are
            // required dates, and AuthenticationMethod is stored as an integer.
            migrationBuilder.CreateTable(
                name: "Projects",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Name = table.Column<string>(type: "TEXT", maxLength: 256, nullable: false),
                    ProjectType = table.Column<int>(type: "INTEGER", nullable: false),
                    LastLogin = table.Column<DateTime>(type: "TEXT", nullable: false),
                    RefreshTokenDateTime = table.Column<DateTime>(type: "TEXT", nullable: false),
                    UserName = table.Column<string>(type: "TEXT", nullable: true),
                    Password = table.Column<string>(type: "TEXT", nullable: true),
                    RefreshToken = table.Column<string>(type: "TEXT", nullable: true),
                    ArcGisPortalId = table.Column<int>(type: "INTEGER", nullable: false),
                    IsAnonymousLogin = table.Column<bool>(type: "INTEGER", nullable: false),
                    OldestPortalGeniusEntityDateTime = table.Column<DateTime>(type: "TEXT", nullable: false),
                    PortalGeniusDesktopProductVersion = table.Column<string>(type: "TEXT", nullable: false),
                    AlwaysSyncOnOpenProject = table.Column<bool>(type: "INTEGER", nullable: false),
                    AuthenticationMethod = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    // ArcGisPortalId is required, so every project names exactly one portal row.
                    table.PrimaryKey("PK_Projects", x => x.Id);
                    // Cascade: deleting the portal deletes this project, and the ProjectContents
                    // cascade below carries the deletion on to its contents row.
                    table.ForeignKey(
                        name: "FK_Projects_Portals_ArcGisPortalId",
                        column: x => x.ArcGisPortalId,
                        principalTable: "Portals",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Created last, because it points at Projects. The ProjectContentsId columns of the
            // other tables are not tied to its Id by any foreign key.
            migrationBuilder.CreateTable(
                name: "ProjectContents",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    DatabaseProjectId = table.Column<int>(type: "INTEGER", nullable: false),
                    LastSyncDateTime = table.Column<DateTime>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ProjectContents", x => x.Id);
                    // With SQLite foreign keys on, removing a project removes its contents row,
                    // but rows in other tables that carry that ProjectContentsId stay, since none
                    // of them has a foreign key.
                    table.ForeignKey(
                        name: "FK_ProjectContents_Projects_DatabaseProjectId",
                        column: x => x.DatabaseProjectId,
                        principalTable: "Projects",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Not unique, so a portal may have many categories.
            migrationBuilder.CreateIndex(
                name: "IX_Categories_PortalId",
                table: "Categories",
                column: "PortalId");

            // Lets a service item's fields be read by ItemId without a scan; not unique.
            migrationBuilder.CreateIndex(
                name: "IX_DatabaseServiceItemFields_ItemId",
                table: "DatabaseServiceItemFields",
                column: "ItemId");

            // Supports lookups from the start of a relationship; no index leads with ToEntityId,
            // so a search by the end alone scans the table.
            migrationBuilder.CreateIndex(
                name: "IX_EntityRelationships_FromEntityId",
                table: "EntityRelationships",
                column: "FromEntityId");

            // Ordered From, To, ProjectContentsId, so it serves queries that give FromEntityId
            // first. It is not unique, so duplicate triples are allowed.
            migrationBuilder.CreateIndex(
                name: "IX_EntityRelationships_FromEntityId_ToEntityId_ProjectContentsId",
                table: "EntityRelationships",
                columns: new[] { "FromEntityId", "ToEntityId", "ProjectContentsId" });

            // Each ProjectContentsId index in this migration lets all rows of one ProjectContents
            // be read or deleted without a full scan of the table.
            migrationBuilder.CreateIndex(
                name: "IX_EntityRelationships_ProjectContentsId",
                table: "EntityRelationships",
                column: "ProjectContentsId");

            // Finds the item rows of a group by GroupId.
            migrationBuilder.CreateIndex(
                name: "IX_GroupItems_GroupId",
                table: "GroupItems",
                column: "GroupId");

            // Finds one item's group rows within one ProjectContents; it also serves lookups by
            // ItemId alone, since ItemId is its leading column.
            migrationBuilder.CreateIndex(
                name: "IX_GroupItems_ItemId_ProjectContentsId",
                table: "GroupItems",
                columns: new[] { "ItemId", "ProjectContentsId" });

            migrationBuilder.CreateIndex(
                name: "IX_GroupItems_ProjectContentsId",
                table: "GroupItems",
                column: "ProjectContentsId");

            // Not unique, matching the nullable, non-key EntityId column.
            migrationBuilder.CreateIndex(
                name: "IX_Groups_EntityId",
                table: "Groups",
                column: "EntityId");

            migrationBuilder.CreateIndex(
                name: "IX_Groups_ProjectContentsId",
                table: "Groups",
                column: "ProjectContentsId");

            // Finds the members of a group by GroupId.
            migrationBuilder.CreateIndex(
                name: "IX_GroupUsers_GroupId",
                table: "GroupUsers",
                column: "GroupId");

            migrationBuilder.CreateIndex(
                name: "IX_GroupUsers_ProjectContentsId",
                table: "GroupUsers",
                column: "ProjectContentsId");

            // Items are looked up by the text EntityId here, not by the integer Id.
            migrationBuilder.CreateIndex(
                name: "IX_Items_EntityId",
                table: "Items",
                column: "EntityId");

            migrationBuilder.CreateIndex(
                name: "IX_Items_ProjectContentsId",
                table: "Items",
                column: "ProjectContentsId");

            // ItemId first, then LayerOfTableId: finds the attachments of one layer or table of an
            // item, and also serves lookups by ItemId alone.
            migrationBuilder.CreateIndex(
                name: "IX_PortalGeniusAttachments_ItemId_LayerOfTableId",
                table: "PortalGeniusAttachments",
                columns: new[] { "ItemId", "LayerOfTableId" });

            migrationBuilder.CreateIndex(
                name: "IX_PortalGeniusAttachments_ProjectContentsId",
                table: "PortalGeniusAttachments",
                column: "ProjectContentsId");

            // Each of the three foreign key columns gets an index, so checks and joins against
            // Items avoid a scan.
            migrationBuilder.CreateIndex(
                name: "IX_PortalGeniusWebHooks_DatabaseItemId",
                table: "PortalGeniusWebHooks",
                column: "DatabaseItemId");

            // Lookup of webhooks by the text ItemId, separate from the DatabaseItemId key.
            migrationBuilder.CreateIndex(
                name: "IX_PortalGeniusWebHooks_ItemId",
                table: "PortalGeniusWebHooks",
                column: "ItemId");

            migrationBuilder.CreateIndex(
                name: "IX_PortalGeniusWebHooks_ProjectContentsId",
                table: "PortalGeniusWebHooks",
                column: "ProjectContentsId");

            // A unique index on Id, which is also the primary key.
            migrationBuilder.CreateIndex(
                name: "IX_Portals_Id",
                table: "Portals",
                column: "Id",
                unique: true);

            // Unique: a project has at most one ProjectContents row, so inserting a second row
            // with DatabaseProjectId 7 fails while project 7 already has one.
            migrationBuilder.CreateIndex(
                name: "IX_ProjectContents_DatabaseProjectId",
                table: "ProjectContents",
                column: "DatabaseProjectId",
                unique: true);

            // A unique index on Id, which is also the primary key.
            migrationBuilder.CreateIndex(
                name: "IX_ProjectContents_Id",
                table: "ProjectContents",
                column: "Id",
                unique: true);

            // Not unique, so a portal may have many projects.
            migrationBuilder.CreateIndex(
                name: "IX_Projects_ArcGisPortalId",
                table: "Projects",
                column: "ArcGisPortalId");

            // A unique index on Id, which is also the primary key.
            migrationBuilder.CreateIndex(
                name: "IX_Projects_Id",
                table: "Projects",
                column: "Id",
                unique: true);

            migrationBuilder.CreateIndex(
                name: "IX_ServiceLayers_ItemId",
                table: "ServiceLayers",
                column: "ItemId");

            // Finds one item's layers within one ProjectContents; not unique.
            migrationBuilder.CreateIndex(
                name: "IX_ServiceLayers_ItemId_ProjectContentsId",
                table: "ServiceLayers",
                columns: new[] { "ItemId", "ProjectContentsId" });

            migrationBuilder.CreateIndex(
                name: "IX_ServiceLayers_ProjectContentsId",
                table: "ServiceLayers",
                column: "ProjectContentsId");

            // The ServiceTables indexes mirror those of ServiceLayers: ItemId, ItemId with
            // ProjectContentsId, and ProjectContentsId.
            migrationBuilder.CreateIndex(
                name: "IX_ServiceTables_ItemId",
                table: "ServiceTables",
                column: "ItemId");

            migrationBuilder.CreateIndex(
                name: "IX_ServiceTables_ItemId_ProjectContentsId",
                table: "ServiceTables",
                columns: new[] { "ItemId", "ProjectContentsId" });

            migrationBuilder.CreateIndex(
                name: "IX_ServiceTables_ProjectContentsId",
                table: "ServiceTables",
                column: "ProjectContentsId");

            migrationBuilder.CreateIndex(
                name: "IX_Tags_EntityId",
                table: "Tags",
                column: "EntityId");

            // Finds one entity's tags within one ProjectContents; because it is not unique,
            // nothing stops the same tag from being stored twice.
            migrationBuilder.CreateIndex(
                name: "IX_Tags_EntityId_ProjectContentsId",
                table: "Tags",
                columns: new[] { "EntityId", "ProjectContentsId" });

            migrationBuilder.CreateIndex(
                name: "IX_Tags_ProjectContentsId",
                table: "Tags",
                column: "ProjectContentsId");

            migrationBuilder.CreateIndex(
                name: "IX_UserFolders_ProjectContentsId",
                table: "UserFolders",
                column: "ProjectContentsId");

            // Finds a user's folders by the text UserId.
            migrationBuilder.CreateIndex(
                name: "IX_UserFolders_UserId",
                table: "UserFolders",
                column: "UserId");

            // Users are found by EntityId; Username has no index.
            migrationBuilder.CreateIndex(
                name: "IX_Users_EntityId",
                table: "Users",
                column: "EntityId");

            // The last index; Up inserts no rows.
            migrationBuilder.CreateIndex(
                name: "IX_Users_ProjectContentsId",
                table: "Users",
                column: "ProjectContentsId");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Drops all eighteen tables and, with them, their indexes and data. The order matters
            // only for the three foreign keys, and each dependent is dropped before the table it
            // points at.
            migrationBuilder.DropTable(
                name: "Categories");

            migrationBuilder.DropTable(
                name: "DatabaseServiceItemFields");

            migrationBuilder.DropTable(
                name: "EntityRelationships");

            migrationBuilder.DropTable(
                name: "GroupItems");

            migrationBuilder.DropTable(
                name: "Groups");

            migrationBuilder.DropTable(
                name: "GroupUsers");

            migrationBuilder.DropTable(
                name: "PortalGeniusAttachments");

            // Dropped before Items, because its DatabaseItemId refers to Items.Id.
            migrationBuilder.DropTable(
                name: "PortalGeniusWebHooks");

            // Dropped before Projects, which its DatabaseProjectId refers to.
            migrationBuilder.DropTable(
                name: "ProjectContents");

            migrationBuilder.DropTable(
                name: "ServiceLayers");

            migrationBuilder.DropTable(
                name: "ServiceTables");

            migrationBuilder.DropTable(
                name: "Settings");

            migrationBuilder.DropTable(
                name: "Tags");

            migrationBuilder.DropTable(
                name: "UserFolders");

            migrationBuilder.DropTable(
                name: "Users");

            // Items is dropped only after PortalGeniusWebHooks has gone.
            migrationBuilder.DropTable(
                name: "Items");

            // Dropped after ProjectContents and before Portals.
            migrationBuilder.DropTable(
                name: "Projects");

            // Portals goes last: it refers to no other table and is the target of Projects.
            migrationBuilder.DropTable(
                name: "Portals");
        }
    }
}
