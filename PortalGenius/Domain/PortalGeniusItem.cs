/*
 * Describes one portal item and defines static lists that group item types. Each static list is a
 * public, non-readonly field typed as IEnumerable that holds a List. Each list suffixed "2" has
 * the same members in the same order as its unsuffixed twin, but is a separate instance. The
 * constructor sets up only Type, WebHooks and Categories; Tags, SharedInGroups, Layers and Tables
 * start null. Simplify flattens a filled item into a PortalGeniusItemSimplified, turning lists
 * into counts and ';'-separated strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace gardaNix.PortalGenius.Domain
{
    public class PortalGeniusItem : PortalGeniusEntity
    {
        /// <summary>
        /// Same seven types as ItemTypesForData, in a distinct List, so reassigning or altering one
        /// leaves the other unchanged.
        /// </summary>
        public static IEnumerable<PortalGeniusItemType> ItemTypesForData2 = new List<PortalGeniusItemType>
        {
            PortalGeniusItemType.WebMap, PortalGeniusItemType.WebMappingApplication, PortalGeniusItemType.WebScene, PortalGeniusItemType.FeatureCollection, PortalGeniusItemType.WebAppBuilderApp,
            PortalGeniusItemType.WebExperience, PortalGeniusItemType.ConfigurableApp
        };

        /// <summary>
        /// Same three types as ArcGISServiceTypes, in a separate instance.
        /// </summary>
        public static IEnumerable<PortalGeniusItemType> ArcGISServiceTypes2 = new List<PortalGeniusItemType>
        {
            PortalGeniusItemType.SceneService, PortalGeniusItemType.FeatureService, PortalGeniusItemType.MapService
        };

        /// <summary>
        /// Same contents as ItemTypesForReferences, repeats included, in a separate instance.
        /// </summary>
        public static IEnumerable<PortalGeniusItemType> ItemTypesForReferences2 = new List<PortalGeniusItemType>
        {
            PortalGeniusItemType.WebMap, PortalGeniusItemType.WebScene, PortalGeniusItemType.WebAppBuilderApp, PortalGeniusItemType.ConfigurableApp, PortalGeniusItemType.StoryMap, PortalGeniusItemType.FeatureService, PortalGeniusItemType.FeatureCollection,
            PortalGeniusItemType.ServiceDefinition, PortalGeniusItemType.CodeAttachment, PortalGeniusItemType.MapService, PortalGeniusItemType.SceneService, PortalGeniusItemType.ImageService, PortalGeniusItemType.FeatureCollection, PortalGeniusItemType.CSV, PortalGeniusItemType.ShapeFile,
            PortalGeniusItemType.TilePackage, PortalGeniusItemType.FileGeodatabase, PortalGeniusItemType.GeoPackage, PortalGeniusItemType.ScenePackage, PortalGeniusItemType.VectorTilePackage, PortalGeniusItemType.SQLiteGeodatabase, PortalGeniusItemType.MicrosoftExcel, PortalGeniusItemType.CompactTilePackage,
            PortalGeniusItemType.ImageCollection, PortalGeniusItemType.MicrosoftWord, PortalGeniusItemType.MicrosoftPowerpoint, PortalGeniusItemType.PDF, PortalGeniusItemType.Image, PortalGeniusItemType.VisioDocument, PortalGeniusItemType.VectorTileService, PortalGeniusItemType.MapPackage, PortalGeniusItemType.TilePackage, PortalGeniusItemType.VectorTilePackage,
            PortalGeniusItemType.MapArea, PortalGeniusItemType.WorkforceProject, PortalGeniusItemType.DesktopStyle
        };

        /// <summary>
        /// Same nineteen types as ItemTypesForDependencies, in a separate instance.
        /// </summary>
        public static IEnumerable<PortalGeniusItemType> ItemTypesForDependencies2 = new List<PortalGeniusItemType>
        {
            PortalGeniusItemType.WebMap, PortalGeniusItemType.WebScene, PortalGeniusItemType.WebAppBuilderApp, PortalGeniusItemType.ConfigurableApp, PortalGeniusItemType.FeatureService, PortalGeniusItemType.FeatureCollection, PortalGeniusItemType.ServiceDefinition,
            PortalGeniusItemType.MapService, PortalGeniusItemType.SceneService, PortalGeniusItemType.ImageService, PortalGeniusItemType.CSV, PortalGeniusItemType.ShapeFile, PortalGeniusItemType.TilePackage, PortalGeniusItemType.FileGeodatabase, PortalGeniusItemType.GeoPackage,
            PortalGeniusItemType.ScenePackage, PortalGeniusItemType.SQLiteGeodatabase, PortalGeniusItemType.ImageCollection, PortalGeniusItemType.VectorTileService
        };

        public static IEnumerable<PortalGeniusItemType> ItemTypesForData = new List<PortalGeniusItemType>
        {
            PortalGeniusItemType.WebMap, PortalGeniusItemType.WebMappingApplication, PortalGeniusItemType.WebScene, PortalGeniusItemType.FeatureCollection, PortalGeniusItemType.WebAppBuilderApp,
            PortalGeniusItemType.WebExperience, PortalGeniusItemType.ConfigurableApp
        };

        /// <summary>
        /// Ten service types. ArcGISServiceTypes is the three-member subset SceneService,
        /// FeatureService and MapService. The WMS, WMTS, WFS, geocoding, geometry, geoprocessing
        /// and vector tile services appear only in this list.
        /// </summary>
        public static IEnumerable<PortalGeniusItemType> ServiceTypes = new List<PortalGeniusItemType>
        {
            PortalGeniusItemType.SceneService, PortalGeniusItemType.FeatureService, PortalGeniusItemType.MapService, PortalGeniusItemType.WMS, PortalGeniusItemType.WMTS, PortalGeniusItemType.WFS, PortalGeniusItemType.GeocodingService, PortalGeniusItemType.GeometryService,
            PortalGeniusItemType.GeoprocessingService, PortalGeniusItemType.VectorTileService
        };

        public static IEnumerable<PortalGeniusItemType> ArcGISServiceTypes = new List<PortalGeniusItemType>
        {
            PortalGeniusItemType.SceneService, PortalGeniusItemType.FeatureService, PortalGeniusItemType.MapService
        };

        /// <summary>
        /// Holds 36 entries but 33 distinct types, because FeatureCollection, TilePackage and
        /// VectorTilePackage each appear twice. Contains-style checks are unaffected, but Count()
        /// and iteration see the repeats.
        /// </summary>
        public static IEnumerable<PortalGeniusItemType> ItemTypesForReferences = new List<PortalGeniusItemType>
        {
            PortalGeniusItemType.WebMap, PortalGeniusItemType.WebScene, PortalGeniusItemType.WebAppBuilderApp, PortalGeniusItemType.ConfigurableApp, PortalGeniusItemType.StoryMap, PortalGeniusItemType.FeatureService, PortalGeniusItemType.FeatureCollection,
            PortalGeniusItemType.ServiceDefinition, PortalGeniusItemType.CodeAttachment, PortalGeniusItemType.MapService, PortalGeniusItemType.SceneService, PortalGeniusItemType.ImageService, PortalGeniusItemType.FeatureCollection, PortalGeniusItemType.CSV, PortalGeniusItemType.ShapeFile,
            PortalGeniusItemType.TilePackage, PortalGeniusItemType.FileGeodatabase, PortalGeniusItemType.GeoPackage, PortalGeniusItemType.ScenePackage, PortalGeniusItemType.VectorTilePackage, PortalGeniusItemType.SQLiteGeodatabase, PortalGeniusItemType.MicrosoftExcel, PortalGeniusItemType.CompactTilePackage,
            PortalGeniusItemType.ImageCollection, PortalGeniusItemType.MicrosoftWord, PortalGeniusItemType.MicrosoftPowerpoint, PortalGeniusItemType.PDF, PortalGeniusItemType.Image, PortalGeniusItemType.VisioDocument, PortalGeniusItemType.VectorTileService, PortalGeniusItemType.MapPackage, PortalGeniusItemType.TilePackage, PortalGeniusItemType.VectorTilePackage,
            PortalGeniusItemType.MapArea, PortalGeniusItemType.WorkforceProject, PortalGeniusItemType.DesktopStyle
        };

        /// <summary>
        /// Simplify reads Tags.Count and SharedInGroups.Count, so both must be assigned before it
        /// is called, or it throws NullReferenceException.
        /// </summary>
        public PortalGeniusItem()
        {
            Type = PortalGeniusItemType.Unknown;
            WebHooks = new List<PortalGeniusWebHook>();
            Categories = new List<string>();
        }

        /// <summary>
        /// TagsCount, CategoriesCount and SharedInGroupsCount are stored values, not tied to their
        /// lists. Simplify writes the actual list lengths into the copy, so the item and its copy
        /// can disagree.
        /// </summary>
        public int TagsCount { get; set; }

        public int CategoriesCount { get; set; }

        public int SharedInGroupsCount { get; set; }

        public bool HasVersionedData { get; set; }

        public bool EnableEditorTracking { get; set; }

        public PortalGeniusItemState Status { get; set; }

        public bool EnableOwnershipAccessControl { get; set; }

        public bool EnableChangeTracking { get; set; }

        public string CategoriesComplete { get; set; }
        /// <summary>
        /// Starts empty; Simplify hands this same list instance to the simplified copy.
        /// </summary>
        public List<string> Categories { get; set; }

        /// <summary>
        /// Nineteen entries with no repeats, and every one is also in ItemTypesForReferences.
        /// Static initializers run in textual order and none depends on another, so placing this
        /// after instance members has no effect.
        /// </summary>
        public static IEnumerable<PortalGeniusItemType> ItemTypesForDependencies = new List<PortalGeniusItemType>
        {
            PortalGeniusItemType.WebMap, PortalGeniusItemType.WebScene, PortalGeniusItemType.WebAppBuilderApp, PortalGeniusItemType.ConfigurableApp, PortalGeniusItemType.FeatureService, PortalGeniusItemType.FeatureCollection, PortalGeniusItemType.ServiceDefinition,
            PortalGeniusItemType.MapService, PortalGeniusItemType.SceneService, PortalGeniusItemType.ImageService, PortalGeniusItemType.CSV, PortalGeniusItemType.ShapeFile, PortalGeniusItemType.TilePackage, PortalGeniusItemType.FileGeodatabase, PortalGeniusItemType.GeoPackage,
            PortalGeniusItemType.ScenePackage, PortalGeniusItemType.SQLiteGeodatabase, PortalGeniusItemType.ImageCollection, PortalGeniusItemType.VectorTileService
        };

        public string Capabilities { get; set; }

        public bool SyncEnabled { get; set; }

        public DateTime LastCached { get; set; }

        public bool IsTiled { get; set; }

        public DateTime LastEditDate { get; set; }

        public DateTime LastSyncDate { get; set; }

        public long Size { get; set; }

        public PortalGeniusItemType Type { get; set; }

        public List<PortalGeniusLayer> Layers { get; set; }

        public List<PortalGeniusTable> Tables { get; set; }

        public List<PortalGeniusGroup> SharedInGroups { get; set; }

        public List<string> Tags { get; set; }

        /// <summary>
        /// Computed on every read from WebHooks.Count. Only the constructor's empty list guards it,
        /// so setting WebHooks to null makes this getter throw.
        /// </summary>
        public bool HasWebhooks
        {
            get { return WebHooks.Count > 0; }
        }

        public List<PortalGeniusWebHook> WebHooks { get; set; }

        public bool IsSingleLayer { get; set; }
        /// <summary>
        /// if this item originates from a service: the service id.
        /// if this item is the service: the id of this service
        /// </summary>
        public string ServiceItemId { get; set; }
        public bool IsExternalItem { get; set; }


        public int RecordCount { get; set; }

        /// <summary>
        /// Computed on each read: an AttachmentsCount of 0 gives false and 3 gives true, and a
        /// negative count also gives false.
        /// </summary>
        public bool HasAttachments
        {
            get { return AttachmentsCount > 0; }
        }

        public int AttachmentsCount { get; set; }

        public long AttachmentsSize { get; set; }

        public bool ServiceUrlBroken { get; set; }

        public bool HasNoOperationalLayers { get; set; }

        public bool IsView { get; set; }

        public bool ContainsDeprecatedBaseMap { get; set; }

        public bool IsFeatured { get; set; }

        public PortalGeniusUser Owner { get; set; }

        public long NumberOfViews { get; set; }

        public PortalGeniusItemRelationshipState RelationshipState { get; set; }

        public PortalGeniusUserFolder Folder { get; set; }

        public Uri ServiceUrl { get; set; }

        public string RelationshipUrls { get; set; }

        public string BasemapTitles { get; set; }

        public bool AllowOthersToQuery { get; set; }

        public bool AllowOthersToUpdate { get; set; }

        public bool AllowOthersToDelete { get; set; }

        public bool AllowAnonymousToQuery { get; set; }

        public bool AllowAnonymousToUpdate { get; set; }

        public bool AllowAnonymousToDelete { get; set; }

        public bool EditingCreate { get; set; }

        public bool EditingUpdate { get; set; }

        public bool EditingDelete { get; set; }

        public bool AllowGeometryUpdates { get; set; }
        /// <summary>
        /// True only when both ids are non-null and equal under string.Equals, which is ordinal and
        /// case-sensitive. For example, "a1" against "a1" gives true, "A1" against "a1" gives
        /// false, and a null on either side returns false without throwing.
        /// </summary>
        public bool IsOriginalServiceItem
        {
            get
            {
                if (ServiceItemId == null || Id == null)
                {
                    return false;
                }

                return ServiceItemId.Equals(Id);
            }
        }
        public double ScoreCompleteness { get; set; }

        /// <summary>
        /// Builds a new PortalGeniusItemSimplified on each call. Tags ["roads", "water"] becomes
        /// "roads;water" with TagsCount 2, and an empty list gives "" and 0. SharedInGroupIds joins
        /// the group Ids the same way.
        /// </summary>
        public PortalGeniusItemSimplified Simplify()
        {
            var result = new PortalGeniusItemSimplified();

            // CopyProperties copies by name and type; the lines after it set the list-based fields
            // that such a copy could not map.
            this.CopyProperties(result);

            result.ScoreCompleteness = this.ScoreCompleteness;
            result.TagsCount = this.Tags.Count;
            result.Tags = string.Join(";", this.Tags.Select(x => x));
            result.SharedInGroupsCount = this.SharedInGroups.Count;
            result.SharedInGroupIds = string.Join(";", this.SharedInGroups.Select(x => x.Id));
               // Counts only Relationships, not the obsolete Dependencies or References lists.
               result.RelationshipsCount = this.Relationships.Count;
               result.CategoriesCount = Categories.Count;
            // This assigns the same list instance, so a later change to the categories on either
            // object shows in both.
            result.Categories = this.Categories;
           return result;
        }
    }
}
