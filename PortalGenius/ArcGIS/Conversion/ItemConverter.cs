/*
 * Converts an ArcGIS item into a database item by filling the target entity with its type, access,
 * editing flags, layers, tables, fields, attachments and webhooks.
 * ConvertSpecificPropertiesOfEntity does the work: it maps the type by integer value, refines some
 * types with PortalGeniusItemTypeFinder, copies scalar properties, then builds layers and tables
 * through helpers that drop null entries and convert each entry's fields and attachments. The item
 * id is stamped on every layer, table and field afterwards, and the layer and table attachment
 * totals are summed onto the item. The field _entityId is set at the start of each conversion and
 * read only by ConvertFields, so the helpers must run after it is set.
 */
#nullable enable

using gardaNix.PortalGenius.ArcGIS.Domain;
using gardaNix.PortalGenius.ArcGIS.Domain.Extensions;
using gardaNix.PortalGenius.Database.Domain;
using gardaNix.PortalGenius.Domain;

namespace gardaNix.PortalGenius.ArcGIS.Conversion
{
    class ItemConverter : ConverterBase<ArcGISItem, DatabaseItem>
    {
        /// <summary>
        /// Id of the item most recently passed to ConvertSpecificPropertiesOfEntity, used only to
        /// name the item in the null-fields warning.
        /// </summary>
        private string? _entityId;

        /// <summary>
        /// Keeps ServiceUrl only for types in PortalGeniusItem.ServiceTypes or for Test, and sets
        /// it to null for every other type, so it must run after the final type is known.
        /// </summary>
        private void CheckServiceUrl(DatabaseItem pgItem)
        {
            bool isServiceUrlAllowed = PortalGeniusItem.ServiceTypes.Contains(pgItem.Type);

            if (!isServiceUrlAllowed)
                isServiceUrlAllowed = pgItem.Type == PortalGeniusItemType.Test;

            pgItem.ServiceUrl = isServiceUrlAllowed
                ? pgItem.ServiceUrl
                : null;
        }

        /// <summary>
        /// Fills dbEntity from arcGISEntity in a fixed order: type first, then scalar values, then
        /// layers and tables, then the totals that depend on them, and the service URL check last.
        /// </summary>
        protected override void ConvertSpecificPropertiesOfEntity(ArcGISItem arcGISEntity, DatabaseItem dbEntity)
        {
            // Set before the layer and table helpers run, because ConvertFields reads it when a
            // field list is null.
            _entityId = arcGISEntity.Id;

            int typeEnumNumber = (int)arcGISEntity.Type;
            var itemTypeFinder = new PortalGeniusItemTypeFinder();

            try
            {
                // The mapping assumes PortalItemType and PortalGeniusItemType share integer values. -1
                // maps straight to Unknown, and a value outside the target enum falls into the
                // catch below and also becomes Unknown.
                dbEntity.Type = arcGISEntity.Type == Esri.ArcGISRuntime.Portal.PortalItemType.Unknown
                    ? PortalGeniusItemType.Unknown
                    : EnumHelper.ParseIntToEnumValue<PortalGeniusItemType>(typeEnumNumber);
            }
            catch (IndexOutOfRangeException)
            {
                _log.Warn(
                    $"item converter issue: {arcGISEntity.Id} {arcGISEntity.Title}, type set to 'Unknown'");
                _log.Warn($"itemconverter: typeEnumNumber '{typeEnumNumber}', type '{arcGISEntity.Type}'");
                dbEntity.Type = PortalGeniusItemType.Unknown;
            }

            // These refinements run in sequence, so if the web mapping application finder returns
            // ImageryLayer, the check below refines that result again.
            if (dbEntity.Type == PortalGeniusItemType.WebMappingApplication)
            {
                dbEntity.Type = itemTypeFinder.DetermineTypeOfWebMappingApplication(arcGISEntity);
            }

            if (dbEntity.Type == PortalGeniusItemType.ImageryLayer)
            {
                dbEntity.Type = itemTypeFinder.DetermineTypeOfImageService(arcGISEntity);
            }

            _log.Debug(
                $"{dbEntity.EntityId} is changed from {arcGISEntity.Type} to {dbEntity.Type}");

            // This check reads the source type, not dbEntity.Type. For PortalItemType.Unknown it replaces
            // whatever the numeric mapping and the refinements above produced.
            if (arcGISEntity.Type == Esri.ArcGISRuntime.Portal.PortalItemType.Unknown)
            {
                dbEntity.Type = itemTypeFinder.DetermineTypeOfUnknown(arcGISEntity);
                _log.Debug($"{dbEntity.EntityId} is changed from {arcGISEntity.Type} to {dbEntity.Type}");
            }

            // ServiceUrl may be cleared later by CheckServiceUrl, while the same value copied to
            // Url below is kept for every type.
            dbEntity.ServiceUrl = arcGISEntity.Url;

            int accessEnumNumber = (int)arcGISEntity.Access;
            // Access relies on PortalGeniusAccessType sharing integer values with the source
            // access enum, with no Unknown fallback like the type mapping above.
            dbEntity.Access = EnumHelper.ParseIntToEnumValue<PortalGeniusAccessType>(accessEnumNumber);
            dbEntity.Title = arcGISEntity.Title;
            dbEntity.Data = arcGISEntity.Data;
            dbEntity.IsView = arcGISEntity.IsView;
            dbEntity.FolderId = arcGISEntity.OwnerFolder;
            dbEntity.UserName = arcGISEntity.Owner;
            dbEntity.Url = arcGISEntity.Url;
            dbEntity.LastCached = arcGISEntity.LastCached;
            dbEntity.HasVersionedData = arcGISEntity.HasVersionedData;
            dbEntity.Capabilities = arcGISEntity.Capabilities;
            dbEntity.SyncEnabled = arcGISEntity.SyncEnabled;
            dbEntity.AllowOthersToQuery = arcGISEntity.AllowOthersToQuery;
            dbEntity.AllowOthersToUpdate = arcGISEntity.AllowOthersToUpdate;
            dbEntity.AllowOthersToDelete = arcGISEntity.AllowOthersToDelete;
            dbEntity.AllowAnonymousToQuery = arcGISEntity.AllowAnonymousToQuery;
            dbEntity.AllowAnonymousToUpdate = arcGISEntity.AllowAnonymousToUpdate;
            dbEntity.AllowAnonymousToDelete = arcGISEntity.AllowAnonymousToDelete;
            dbEntity.EnableEditorTracking = arcGISEntity.EnableEditorTracking;
            dbEntity.MaxRecordCount = arcGISEntity.MaxRecordCount;
            dbEntity.EnableOwnershipAccessControl = arcGISEntity.EnableOwnershipAccessControl;
            // When Capabilities is null the four flags below are not assigned and keep whatever
            // dbEntity already held. For capabilities holding Create and Update but not Delete,
            // EditingCreate and EditingUpdate become true and EditingDelete false.
            if (arcGISEntity.Capabilities != null)
            {
                dbEntity.EnableChangeTracking = arcGISEntity.Capabilities.Contains("ChangeTracking");
                dbEntity.EditingCreate = arcGISEntity.Capabilities.Contains("Create");
                dbEntity.EditingUpdate = arcGISEntity.Capabilities.Contains("Update");
                dbEntity.EditingDelete = arcGISEntity.Capabilities.Contains("Delete");
            }

            dbEntity.LastSyncDate = arcGISEntity.LastSyncDate;
            dbEntity.AllowGeometryUpdates = arcGISEntity.AllowGeometryUpdates;
            dbEntity.Size = arcGISEntity.Size;

            // These checks only log; the conversion continues and the helpers drop the null
            // entries.
            if (arcGISEntity.Layers.Any(x => x == null))
            {
                _log.Warn("layers are null for item: " + arcGISEntity.Id);
            }

            if (arcGISEntity.Tables.Any(x => x == null))
            {
                _log.Warn("tables are null for item: " + arcGISEntity.Id);
            }

            dbEntity.Layers = ConvertToDatabaseLayers(arcGISEntity.Layers);
            // The helpers do not know the item id, so it is stamped here on each layer and on each
            // of its fields after conversion.
            dbEntity.Layers.ForEach(x => x.ItemId = arcGISEntity.Id);
            dbEntity.Layers.ForEach(x => x.Fields.ForEach(y => y.ItemId = arcGISEntity.Id));

            dbEntity.Tables = ConvertToDatabaseTables(arcGISEntity.Tables);
            dbEntity.Tables.ForEach(x => x.ItemId = arcGISEntity.Id);
            dbEntity.Tables.ForEach(x => x.Fields.ForEach(y => y.ItemId = arcGISEntity.Id));
            dbEntity.Tags = arcGISEntity.Tags;
            dbEntity.IsTiled = arcGISEntity.IsTiled;
            dbEntity.SetLastEditDate();
            // Categories ["a", "b"] become "a,b", and an empty list becomes an empty string.
            dbEntity.Categories = string.Join(",", arcGISEntity.Categories);
            dbEntity.NumberOfViews = arcGISEntity.NumViews;
            dbEntity.IsSingleLayer = CheckIsSingleLayer(arcGISEntity);
            dbEntity.ServiceItemId = arcGISEntity.ServiceItemId;
            dbEntity.Thumbnail = arcGISEntity.Thumbnail;
            dbEntity.LargeThumbnail = arcGISEntity.LargeThumbnail;

            // Totals come from per-layer and per-table counts set in the helpers; for example, two
            // layers with 3 and 1 attachments plus one table with 2 give 6.
            dbEntity.AttachmentsCount = dbEntity.Layers.Sum(x => x.AttachmentsCount)
                                        + dbEntity.Tables.Sum(x => x.AttachmentsCount);

            dbEntity.AttachmentsSize = dbEntity.Layers.Sum(x => x.AttachmentsSize)
                                       + dbEntity.Tables.Sum(x => x.AttachmentsSize);

            // A null webhook list is skipped, and converted webhooks are appended to the existing
            // dbEntity.WebHooks rather than replacing it.
            arcGISEntity.WebHooks?.ForEach(x => { dbEntity.WebHooks.Add(x.ToDatabaseServiceWebhook()); });

            dbEntity.ScoreCompleteness = arcGISEntity.ScoreCompleteness;

            CheckServiceUrl(dbEntity);
        }

        /// <summary>
        /// Returns false when the item has no URL, otherwise defers to the URL's IsSingleLayer
        /// extension.
        /// </summary>
        private bool CheckIsSingleLayer(ArcGISItem arcGisEntity)
        {
            if (arcGisEntity.Url == null)
                return false;

            return arcGisEntity.Url.IsSingleLayer();
        }

        /// <summary>
        /// Returns an empty list for a null input, so callers can always run ForEach and Sum on the
        /// result.
        /// </summary>
        private List<DatabaseServiceTable> ConvertToDatabaseTables(List<Table> tables)
        {
            var result = new List<DatabaseServiceTable>();

            if (tables == null)
            {
                return result;
            }

            // Null tables are skipped here, and the caller has already logged a warning for them.
            foreach (var table in tables.Where(x => x != null))
            {
                _log.Debug(
                    $"table information: {table}");
                var newTable = new DatabaseServiceTable();
                // Id is excluded from the bulk copy because the source id is stored in TableId
                // instead.
                table.CopyProperties(newTable, true, true, nameof(Domain.Layer.Id));

                newTable.TableId = table.Id;
                // Falls back to DateTime.MinValue when editing info or its last edit date is
                // missing.
                newTable.LastEdit =
                    table.EditingInfo?.LastEditDate?.TimeStampAsDateTime() ??
                    DateTime.MinValue;
                if (table.UniqueIdField != null)
                {
                    var isSys = table.UniqueIdField.IsSystemMaintained
                        ? "(system maintained)"
                        : string.Empty;
                    // When the field is not system maintained the text keeps a trailing space,
                    // giving "OBJECTID " versus "OBJECTID (system maintained)".
                    newTable.UniqueField = $"{table.UniqueIdField.Name} {isSys}";
                }

                newTable.Fields = ConvertFields(table.Fields);
                // Fields get the table id here; the caller adds the item id afterwards.
                newTable.Fields.ForEach(x => x.ServiceItemId = newTable.TableId);

                newTable.Attachments = ConvertAttachments(table.Attachments);

                // Count and size are derived from the converted attachments, feeding the item
                // totals in the caller.
                newTable.AttachmentsCount = newTable.Attachments.Count;
                newTable.AttachmentsSize = newTable.Attachments.Sum(x => x.Size);

                result.Add(newTable);
            }

            return result;
        }

        /// <summary>
        /// Same shape as the table conversion, but also sets capabilities and the spatial reference
        /// id, and returns an empty list for a null input.
        /// </summary>
        private List<DatabaseServiceLayer> ConvertToDatabaseLayers(IEnumerable<Layer> layers)
        {
            var result = new List<DatabaseServiceLayer>();

            if (layers == null)
            {
                return result;
            }

            var layersFiltered = layers.Where(x => x != null);

            foreach (var layer in layersFiltered)
            {
                _log.Debug(
                    $"layer information: {layer}");
                var newLayer = new DatabaseServiceLayer();
                // Id, Fields and Capabilities are excluded from the bulk copy because each is set
                // separately below: the id into LayerId, capabilities from GetCapabilities and
                // fields through ConvertFields.
                layer.CopyProperties(newLayer, true, true,
                    nameof(Domain.Layer.Id),
                    nameof(Domain.Layer.Fields),
                    nameof(Domain.FeatureServiceLayer.Capabilities));
                newLayer.LayerId = layer.Id;

                newLayer.Capabilities = layer.GetCapabilities();
                newLayer.LastEdit =
                    layer.EditingInfo?.LastEditDate?.TimeStampAsDateTime() ??
                    DateTime.MinValue;
                if (layer.UniqueIdField != null)
                {
                    var isSys = layer.UniqueIdField.IsSystemMaintained
                        ? "(system maintained)"
                        : string.Empty;
                    newLayer.UniqueField = $"{layer.UniqueIdField.Name} {isSys}";
                }

                if (layer.Extent != null)
                {
                    // WKID is only set when the layer has an extent; otherwise it keeps its
                    // default.
                    newLayer.WKID = layer.Extent.SpatialReference.Wkid;
                }

                newLayer.Attachments = ConvertAttachments(layer.Attachments);
                newLayer.AttachmentsCount = newLayer.Attachments.Count;
                newLayer.AttachmentsSize = newLayer.Attachments.Sum(x => x.Size);
                newLayer.Fields = ConvertFields(layer.Fields);
                newLayer.Fields.ForEach(x => x.ServiceItemId = newLayer.LayerId);

                result.Add(newLayer);
            }

            return result;
        }

        /// <summary>
        /// A null attachment list yields an empty list, so the Count and Sum calls in the callers
        /// never see null.
        /// </summary>
        private List<DatabaseServiceAttachment> ConvertAttachments(List<ArcGISAttachment> attachments)
        {
            var result = new List<DatabaseServiceAttachment>();

            attachments?.ForEach(x => { result.Add(x.Convert()); });

            return result;
        }

        /// <summary>
        /// A null field list logs a warning naming _entityId and returns an empty list, so the
        /// result is never null and callers can run ForEach on it directly.
        /// </summary>
        private List<DatabaseServiceItemField> ConvertFields(List<FieldInformation> fields)
        {
            var result = new List<DatabaseServiceItemField>();

            if (fields == null)
            {
                _log.Warn("fields is [null] for item: " + _entityId);
            }
            else
            {
                fields.ForEach(x => { result.Add(x.Convert()); });
            }

            return result;
        }
    }
}
