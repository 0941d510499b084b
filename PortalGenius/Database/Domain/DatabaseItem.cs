/*
 * EF Core row for the Items table, extending DatabaseEntity with service settings, editing and
 * access flags, statistics and thumbnails. Layers, tables and tags are NotMapped lists that are
 * filled in memory, alongside a list of web hooks. ToPGEntity builds a PortalGeniusItem from them,
 * converting each list through its own private helper and summing record counts. SetLastEditDate
 * and GetLayerOrTableNameById also read the layer and table lists, so those lists must be loaded
 * before any of the three is called.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using gardaNix.PortalGenius.Domain;
using Extensions = gardaNix.PortalGenius.Library.Extensions;

namespace gardaNix.PortalGenius.Database.Domain
{
    [Table("Items")]
    public class DatabaseItem : DatabaseEntity
    {
        /// <summary>
        /// Type starts as Unknown and all five lists, including the inherited Warnings, start
        /// empty, so a fresh instance can be converted or queried without null lists.
        /// </summary>
        public DatabaseItem()
        {
            Type = PortalGeniusItemType.Unknown;
            Layers = new List<DatabaseServiceLayer>();
            Tables = new List<DatabaseServiceTable>();
            Tags = new List<string>();
            WebHooks = new List<DatabaseServiceWebHook>();
            Warnings = new List<DatabaseEntityWarning>();
        }
        public List<DatabaseServiceWebHook> WebHooks { get; set; }
        public PortalGeniusAccessType Access { get; set; }
        public PortalGeniusItemType Type { get; set; }
        public Uri ServiceUrl { get; set; }
        public Uri Url { get; set; }
        public string UserName { get; set; }

        public string FolderId { get; set; }

        public string Title { get; set; }

        [NotMapped]
        public string Data { get; set; }

        public bool HasNoOperationalLayers { get; set; }
        
        public bool IsView { get; set; }
        
        [NotMapped]
        public List<string> Tags { get; set; }
        
        [NotMapped]
        public List<DatabaseServiceLayer> Layers { get; set; }
        
        [NotMapped]
        public List<DatabaseServiceTable> Tables { get; set; }
        
        public bool ContainsDeprecatedBaseMap { get; set; }

        public bool ServiceUrlBroken { get; set; }
        
        public bool IsFeatured { get; set; }

        public bool IsExternalItem { get; set; }

        public ServiceLocation ServiceLocation { get; set; }

        public PortalGeniusItemState Status { get; set; }

        public DateTime LastCached { get; set; }
        public DateTime LastEditDate { get; set; }

        public DateTime LastSyncDate { get; set; }

        public bool HasVersionedData { get; set; }

        public string Capabilities { get; set; }
        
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

        public bool AllowGeometryUpdates { get; set; }

        public bool EditingCreate { get; set; }

        public bool EditingUpdate { get; set; }

        public bool EditingDelete { get; set; }

        public bool IsTiled { get; set; }

        public long NumberOfViews { get; set; }

        public string ServiceItemId { get; set; }
        
        public bool IsSingleLayer { get; set; }
        
        public string Categories { get; set; }
        
        public string Thumbnail { get; set; }
        
        public string LargeThumbnail { get; set; }
        
        public int MaxRecordCount { get; set; }

        public int AttachmentsCount { get; set; }

        public long AttachmentsSize { get; set; }

        public double ScoreCompleteness { get; set; }

        /// <summary>
        /// Id is set from EntityId after the copy. Layers and tables are converted in id order,
        /// tags are sorted in place and shared with the result, and RecordCount is the sum over
        /// converted layers and tables: layers with 100 and 50 records plus a table with 25 give
        /// 175.
        /// </summary>
        public PortalGeniusItem ToPGEntity()
        {
            var item = new PortalGeniusItem();
            Extensions.CopyProperties(this, item, true, true, nameof(Id));
            item.Id = EntityId;
            item.ScoreCompleteness = ScoreCompleteness;
            item.EntityType = PortalGeniusEntityType.Item;
            item.Layers = ConvertLayers();
            item.Tables = ConvertTables();
            Tags.Sort();
            item.Title = Title;
            item.Tags = Tags;
            item.RecordCount = item.Layers.Sum(x => x.RecordCount) + item.Tables.Sum(x => x.RecordCount);
            item.WebHooks = ConvertWebHooks();
            return item;
        }

        /// <summary>
        /// Each hook is copied except its two times and Id; Id is taken from WebHookId and both
        /// timestamps are converted with TimeStampAsDateTime. Hooks keep their stored order, unlike
        /// layers and tables.
        /// </summary>
        private List<PortalGeniusWebHook> ConvertWebHooks()
        {
            var webHooks = new List<PortalGeniusWebHook>();

            foreach (var databaseServiceWebHook in WebHooks)
            {
                var pgWebHook = new PortalGeniusWebHook();
                Extensions.CopyProperties(databaseServiceWebHook, pgWebHook, false, false, nameof(databaseServiceWebHook.CreatedTime), nameof(databaseServiceWebHook.LastUpdatedTime), nameof(databaseServiceWebHook.Id));
                pgWebHook.Id = databaseServiceWebHook.WebHookId;
                pgWebHook.CreatedTime = Extensions.TimeStampAsDateTime(databaseServiceWebHook.CreatedTime);
                pgWebHook.LastUpdatedTime = Extensions.TimeStampAsDateTime(databaseServiceWebHook.LastUpdatedTime);
                webHooks.Add(pgWebHook);
            }
            return webHooks;
        }

        /// <summary>
        /// Tables are emitted sorted by TableId regardless of stored order.
        /// </summary>
        private List<PortalGeniusTable> ConvertTables()
        {
            var tables = new List<PortalGeniusTable>();
            foreach (var tableDomain in Tables.OrderBy(x=>x.TableId))
            {
                var tablePg = new PortalGeniusTable();
                Extensions.CopyProperties(tableDomain, tablePg, true, true);
                tables.Add(tablePg);
            }
            return tables;
        }

        /// <summary>
        /// Geometry is left out of the copy because the stored value is a string and the domain
        /// value is an enum.
        /// </summary>
        private List<PortalGeniusLayer> ConvertLayers()
        {
            var layers = new List<PortalGeniusLayer>();
            foreach (var layerDomain in Layers.OrderBy(x=>x.LayerId))
            {
                var layerPg = new PortalGeniusLayer();
                Extensions.CopyProperties(layerDomain, layerPg, true, true, nameof(layerDomain.GeometryType));
                // Only the three exact, case-sensitive names below map to a geometry; any other
                // string, including null or empty, becomes Unknown.
                switch (layerDomain.GeometryType)
                {
                    case "esriGeometryPoint":
                        layerPg.GeometryType = PortalGeniusGeometryType.Point;
                        break;
                    case "esriGeometryPolygon":
                        layerPg.GeometryType = PortalGeniusGeometryType.Polygon;
                        break;
                    case "esriGeometryPolyline":
                        layerPg.GeometryType = PortalGeniusGeometryType.Polyline;
                        break;
                    default:
                        layerPg.GeometryType = PortalGeniusGeometryType.Unknown;
                        break;
                }

                // Both null and empty descriptions end as null, so the result holds a single form
                // for a missing description.
                if (string.IsNullOrEmpty(layerPg.Description))
                {
                    layerPg.Description = null;
                }
                
                layers.Add(layerPg);
            }

            return layers;
        }



        /// <summary>
        /// Copies each attachment into a new PortalGeniusAttachment in list order; a null argument
        /// throws on the ForEach call.
        /// </summary>
        private List<PortalGeniusAttachment> ConvertAttachments(List<DatabaseServiceAttachment> tableAttachments)
        {
            var attachmentsService = new List<PortalGeniusAttachment>();
            tableAttachments.ForEach(x =>
            {
                var attachmentService = new PortalGeniusAttachment();
                Extensions.CopyProperties(x, attachmentService, false, false);
                attachmentsService.Add(attachmentService);
            });
            return attachmentsService;
        }

        /// <summary>
        /// Sets LastEditDate to the latest LastEdit across layers and tables, skipping
        /// DateTime.MinValue entries; with edits MinValue, T1 and T2 where T2 is later, the result
        /// is T2. If no real edit exists the current value is kept, otherwise it is overwritten
        /// even when the maximum is earlier.
        /// </summary>
        public void SetLastEditDate()
        {
            if (Layers.Count == 0 && Tables.Count == 0) return;
            var layerEdits = Layers.Select(x => x.LastEdit);
            var tableEdits = Tables.Select(x => x.LastEdit);
            var allLastEdits = layerEdits.Where(x => x != DateTime.MinValue).Concat(tableEdits.Where(x => x != DateTime.MinValue));
            if (allLastEdits.Any())
            {
                LastEditDate = allLastEdits.Max(x => x);
            }
        }
        
        /// <summary>
        /// Searches layers before tables, so when a layer and a table share an id the layer name
        /// wins; returns null when neither list holds the id.
        /// </summary>
        public string GetLayerOrTableNameById(int id)
        {
            if (Layers.Count == 0 && Tables.Count == 0) return null;
            var layerDomain = Layers.FirstOrDefault(x => x.LayerId == id);
            if (layerDomain != null) return layerDomain.Name;

            var tableDomain = Tables.FirstOrDefault(x => x.TableId == id);
            return tableDomain?.Name;
        }

    }
}
