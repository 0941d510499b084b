/*
 * Flat form of a PortalGeniusItem, produced by PortalGeniusItem.Simplify. Scalar fields mirror the
 * item's own fields. List fields become counts and ';'-joined strings, except Categories, which
 * stays a list. Owner and Folder remain object references rather than being flattened. Unlike
 * PortalGeniusEntity, none of its properties carries CsvHelper's Ignore attribute, and it does not
 * derive from that base. PortalGeniusPortalContent keeps these in ItemsSimplified, next to the
 * full items.
 */
using System;
using System.Collections.Generic;


namespace gardaNix.PortalGenius.Domain
{
    public class PortalGeniusItemSimplified
    {
        public PortalGeniusItemType Type { get; set; }
        public string Id { get; set; }
        public PortalGeniusAccessType Access { get; set; }
        public string Title { get; set; }
        public DateTime Created { get; set; }
        public DateTime Modified { get; set; }
        public string Description { get; set; }
        public Uri ServiceUrl { get; set; }

        public PortalGeniusUser Owner { get; set; }
        public PortalGeniusUserFolder Folder { get; set; }

        public bool HasNoOperationalLayers { get; set; }
        public bool IsView { get; set; }
        public bool ContainsDeprecatedBaseMap { get; set; }

        public bool ServiceUrlBroken { get; set; }

        public bool IsFeatured { get; set; }
        public bool HasDependenciesOrReferences { get; set; }
        public bool IsExternalItem { get; set; }

        public PortalGeniusItemRelationshipState RelationshipState { get; set; }

        public PortalGeniusItemState Status { get; set; }
        public DateTime LastCached { get; set; }
        public bool HasVersionedData { get; set; }

        public string Capabilities { get; set; }
        public long NumberOfViews { get; set; }

        public bool SyncEnabled { get; set; }

        public bool AllowOthersToQuery { get; set; }

        public bool AllowOthersToUpdate { get; set; }

        public bool AllowOthersToDelete { get; set; }

        public bool AllowAnonymousToQuery { get; set; }

        public bool AllowAnonymousToUpdate { get; set; }

        public bool AllowAnonymousToDelete { get; set; }
        public bool EnableEditorTracking { get; set; }
        public bool EnableOwnershipAccessControl { get; set; }

        public long Size { get; set; }

        public bool EnableChangeTracking { get; set; }
        public DateTime LastSyncDate { get; set; }

        public bool AllowGeometryUpdates { get; set; }

        public bool EditingCreate { get; set; }

        public bool EditingUpdate { get; set; }

        public bool EditingDelete { get; set; }

        public DateTime LastEditDate { get; set; }

        public int RecordCount { get; set; }
        /// <summary>
        /// A plain stored bool here, whereas the item derives it from AttachmentsCount; this class
        /// has no AttachmentsCount field at all.
        /// </summary>
        public bool HasAttachments { get; set; }
        public long AttachmentsSize { get; set; }

        public bool IsTiled { get; set; }
        public int TagsCount { get; set; }
        /// <summary>
        /// Tags joined with ';', such as "roads;water". A tag that itself contains ';' cannot be
        /// told apart from two tags after joining.
        /// </summary>
        public string Tags { get; set; }
        /// <summary>
        /// Simplify sets this from SharedInGroups.Count, not from the item's stored
        /// SharedInGroupsCount.
        /// </summary>
        public int SharedInGroupsCount { get; set; }
        /// <summary>
        /// The Ids of the groups in SharedInGroups, joined with ';' in list order.
        /// </summary>
        public string SharedInGroupIds { get; set; }
        public string RelationshipUrls { get; set; }
        public string BasemapTitles { get; set; }
        /// <summary>
        /// Length of the item's Relationships list at the time Simplify ran.
        /// </summary>
        public int RelationshipsCount { get; set; }
        public int CategoriesCount { get; set; }
        /// <summary>
        /// The item's own Categories list instance, not a copy.
        /// </summary>
        public List<string> Categories { get; set; }
        public double ScoreCompleteness { get; set; }
    }
}
