/*
 * Loads layers, tables, service properties, webhooks, record counts and attachment info for
 * service-type portal items, writing the results onto the ArcGISItem objects passed in.
 * GetDataAsync splits the items by type and runs feature-collection parsing and the three service
 * kinds concurrently. Feature collections are read from the item's stored JSON, while services go
 * through GetLayers, which issues REST requests via GetDataFromPortal. GetLayers fills item.Layers
 * and item.Tables first, because SetRecordCount and SetAttachments then walk those lists and query
 * each layer or table by its Id. The token mode depends on the item's access level, and the portal
 * type decides which non-public items are skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Esri.ArcGISRuntime.Portal;
using Newtonsoft.Json;
using gardaNix.PortalGenius.ArcGIS.Domain;
using gardaNix.PortalGenius.ArcGIS.Domain.Extensions;
using gardaNix.PortalGenius.Domain.ArcGIS;
using gardaNix.PortalGenius.Library;
using gardaNix.PortalGenius.Web;

namespace gardaNix.PortalGenius.ArcGIS
{
    internal class ArcGISServer : ArcGISEnterprise
    {
        /// <summary>
        /// Read by GetLayers to decide which non-public items are skipped, and by GetLayers to
        /// decide whether webhook data is fetched.
        /// </summary>
        private readonly ArcGISPortalType _portalType;
        private Version _portalVersion;

        /// <summary>
        /// When the type is ArcGISEnterprise, settings.PortalVersion must parse as a Version such
        /// as "10.8.1", or the Version constructor throws and no server object is built.
        /// </summary>
        public ArcGISServer(ArcGISPortalSettings settings) : base(settings.PortalUri, settings.RefreshToken, settings.AccessToken)
        {
            _portalType = settings.PortalType;
            if (_portalType == ArcGISPortalType.ArcGISEnterprise)
            {
                // PortalVersion is parsed only for ArcGISEnterprise; for other types _portalVersion
                // stays null, and GetLayers only compares it when the type is ArcGISEnterprise.
                _portalVersion = new Version(settings.PortalVersion);
            }
        }

        public async Task GetDataAsync(List<ArcGISItem> items)
        {
            _log.Debug("time: start getting data arcgis server");
            // Only types listed in ServicesWithLayersTypes are processed; other items are left
            // untouched.
            var filteredItems = items.Where(x => ArcGISItem.ServicesWithLayersTypes.Contains(x.Type)).ToList();

            var featureCollections = filteredItems.Where(x => x.Type == PortalItemType.FeatureCollection);
            var featureServices = filteredItems.Where(x => x.Type == PortalItemType.FeatureService);
            var sceneServices = filteredItems.Where(x => x.Type == PortalItemType.SceneService);
            var mapServices = filteredItems.Where(x => x.Type == PortalItemType.MapService);

            // Each item has one Type, so it lands in at most one group, and no two of these
            // concurrent tasks write to the same ArcGISItem.
            var tasks = new List<Task>(new[] { SetLayerForFeatureCollections(featureCollections),
                    SetLayersForServices<FeatureService, FeatureServiceLayer>(featureServices),
                    SetLayersForServices<SceneService, SceneServiceLayer>(sceneServices),
                    SetLayersForServices<MapService, MapServiceLayer>(mapServices) });

            await Task.WhenAll(tasks).ConfigureAwait(false);
            _log.Debug("time: end getting data arcgis server");

            // Repeats the same filter after loading so the log can report services still lacking
            // Capabilities. In this code Capabilities is set only by SetAdditionalInformation
            // after a non-null service response, so skipped or failed services are counted here.
            filteredItems = items.Where(x => ArcGISItem.ServicesWithLayersTypes.Contains(x.Type)).ToList();
            var withoutCapabilities = 0;
            foreach (var item in filteredItems)
            {
                if (string.IsNullOrEmpty(item.Capabilities))
                {
                    withoutCapabilities++;
                    _log.Debug($"capabilities niet ingevuld voor item: {item.Id}, acces: {item.Access}, type: {item.Type}");
                }
            }
            _log.Debug($"services count: {filteredItems.Count}, zonder capabilities: {withoutCapabilities}");
        }

        #region layers ophalen

        /// <summary>
        /// Parses each feature collection on its own thread-pool task and appends one
        /// FeatureServiceLayer per layer definition, copying only Id and Name. The returned task
        /// completes when every item's task has finished.
        /// </summary>
        private Task SetLayerForFeatureCollections(IEnumerable<ArcGISItem> featureCollections)
        {
            _log.Info("[time] start setlayerforfeaturecollections");
            var tasks = new List<Task>();
            foreach (var item in featureCollections)
            {
                var task = Task.Run(
                    () =>
                    {
                        try
                        {
                            var properties =
                                JsonConvert.DeserializeObject<FeatureCollection>(item.Data);
                            if (properties.Layers.Count > 0)
                            {
                                properties.Layers.ForEach(x => item.Layers.Add(new FeatureServiceLayer()
                                {
                                    Id = x.LayerDefinition.Id,
                                    Name = x.LayerDefinition.Name
                                }));
                            }
                        }
                        catch (Exception)
                        {
                            // Malformed JSON or a missing member is only logged with the item Id.
                            // The item keeps any layers added before the failure, and processing
                            // of the other items continues.
                            _log.Error($"error in JSON (featurecollection): {item.Id}");
                        }
                        _log.Debug($"setlayer for feature collection: {item.Id} --> {item.Layers.Count} layers");
                    });
                tasks.Add(task);
            }
            _log.Info("[time] end setlayerforfeaturecollections");
            return Task.WhenAll(tasks);
        }

        /// <summary>
        /// T is the JSON shape of the service root and U its layer type, tied together by the
        /// IArcGISService&lt;U&gt; constraint. Items run in parallel with the default degree of
        /// parallelism, and each call mutates only its own item.
        /// </summary>
        private async Task SetLayersForServices<T, U>(IEnumerable<ArcGISItem> services)
            where T : IArcGISService<U>
        {
            _log.Info($"[time] start SetLayersForServices {typeof(T)}");
            await Parallel.ForEachAsync(services, async (item, cancellationToken) =>
            {
                await GetLayers<T, U>(item);

            });
            _log.Info($"[time] end SetLayersForServices");
        }

        private async Task GetLayers<T, U>(ArcGISItem item)
            where T : IArcGISService<U>
        {
            // Bij de twee onderstaande situaties hebben we geen authenticatie verplicht
            // dan gebruiken we de server token
            var bIsArcGISEnterprisePortal = _portalType == ArcGISPortalType.ArcGISEnterprise;
            // For ArcGISEnterprise the first flag is already true, so the version check does not
            // change the outcome. For any other portal type both flags are false and nothing is
            // skipped here.
            var bIsArcGISPortal = _portalType == ArcGISPortalType.ArcGISEnterprise && _portalVersion > new Version(10, 7, 0);
            // Skipped items keep their existing layers, record counts and attachments, and no
            // request is made for them.
            if ((bIsArcGISEnterprisePortal || bIsArcGISPortal)
                && !item.IsOrganisationItem
                && item.Access != PortalAccess.Public)
            {
                return;
            }
            // Non-public items are queried with the server token and public ones with the portal
            // token. The same rule is repeated in SetRecordCount and SetAttachments.
            var tokenMode = item.Access != PortalAccess.Public
                ? TokenMode.ServerToken
                : TokenMode.PortalToken;

            // A URL that already points at a single layer is fetched as that one layer and
            // appended. No service root is read, so service properties stay unset.
            if (item.Url.IsSingleLayer())
            {
                item.Layers.Add(GetDataFromPortal<FeatureServiceLayer>(item.Url, tokenMode, false));
                _log.Debug($"getlayers: {item.Id}, {item.Type} --> single layer");
            }
            else
            {
                // A null service result only produces a warning inside SetAdditionalInformation,
                // and the layers request still runs.
                var serviceResult = GetDataFromPortal<T>(item.Url, tokenMode, false);
                SetAdditionalInformation(item, serviceResult);

                // The /layers response is read into the same type T and returns both Layers and
                // Tables.
                var layersResult = GetDataFromPortal<T>(new Uri($"{item.Url}/layers"), tokenMode, false);
                if (layersResult == null)
                {
                    item.Errors.Add(new ArcGISEntityError($"error retrieving service layers data"));
                }
                else
                {
                    if (layersResult.Layers.Count > 0)
                    {
                        // Replaces, rather than appends to, any Layers list the item already had.
                        item.Layers = layersResult.Layers.Cast<Layer>().ToList();
                        _log.Debug($"getlayers: {item.Id}, {item.Type} --> {layersResult.Layers.Count} layers");
                    }

                    if (layersResult.Tables?.Count > 0)
                    {
                        item.Tables = layersResult.Tables;
                        _log.Debug($"gettables: {item.Id}, {item.Type} --> {layersResult.Tables.Count} tables");
                    }
                }
                // IsTiled is set only for map services in SetAdditionalInformation. Tiled map
                // services therefore stop here and get no record counts or attachments.
                if (item.IsTiled)
                {
                    return;
                }
            }

            if (_portalType == ArcGISPortalType.ArcGISEnterprise && item.Type == PortalItemType.FeatureService)
            {
                WebhookInformation(item);
            }

            // Scene services skip these steps. Both calls read the Layers and Tables filled above,
            // so they must come after the layer lookup, and they run one after the other.
            if (item.Type == PortalItemType.FeatureService
                || item.Type == PortalItemType.MapService)
            {
                await SetRecordCount(item);
                await SetAttachments(item);
            }
        }

        private void WebhookInformation(ArcGISItem item)
        {
            if (item.Type != PortalItemType.FeatureService)
            {
                return;
            }
            // For a single-layer URL the webhook lookup uses the parent service URL, because
            // webhooks are requested per service.
            var url = item.Url.IsSingleLayer()
                ? item.Url.GetServiceUrlOfSingleLayer()
                : item.Url;
            var webhookUrl = new Uri($"{url}/WebHooks");
            webhookUrl = new Uri(webhookUrl.AbsoluteUri.Replace("/rest/services/", "/rest/admin/services/"));
            item.WebHooks = GetDataFromPortal<List<WebHook>>(webhookUrl, TokenMode.ServerToken, true);
        }

        /// <summary>
        /// Copies service-level properties from the parsed service root onto the item, choosing
        /// fields by item type. Each case casts data with as, so data must be the service type
        /// matching item.Type.
        /// </summary>
        private void SetAdditionalInformation<T>(ArcGISItem item, T data)
        {
            // in het geval van portal en we geen token kunnen maken dan wordt er niks gereturned
            if (data == null)
            {
                _log.Warn($"data for item {item.Url} is null");
                return;
            }
            switch (item.Type)
            {
                case PortalItemType.FeatureService:
                    var featureService = data as FeatureService;
                    item.MaxRecordCount = featureService.MaxRecordCount;
                    item.Size = featureService.Size;
                    item.HasVersionedData = featureService.HasVersionedData;
                    item.Capabilities = featureService.Capabilities;
                    item.SyncEnabled = featureService.SyncEnabled;
                    item.AllowGeometryUpdates = featureService.AllowGeometryUpdates;
                    item.ServiceItemId = featureService.ServiceItemId;
                    if (featureService.EditorTrackingInfo != null)
                    {
                        item.EnableEditorTracking = featureService.EditorTrackingInfo.EnableEditorTracking;
                        item.EnableOwnershipAccessControl = featureService.EditorTrackingInfo.EnableOwnershipAccessControl;
                        item.AllowOthersToQuery = featureService.EditorTrackingInfo.AllowOthersToQuery;
                        item.AllowOthersToUpdate = featureService.EditorTrackingInfo.AllowOthersToUpdate;
                        item.AllowOthersToDelete = featureService.EditorTrackingInfo.AllowOthersToDelete;
                        item.AllowAnonymousToQuery = featureService.EditorTrackingInfo.AllowAnonymousToQuery;
                        item.AllowAnonymousToUpdate = featureService.EditorTrackingInfo.AllowAnonymousToUpdate;
                        item.AllowAnonymousToDelete = featureService.EditorTrackingInfo.AllowAnonymousToDelete;
                    }
                    if (featureService.ChangeTrackingInfo != null)
                    {
                        // ArcGIS returns these dates as timestamps, which TimeStampAsDateTime
                        // converts.
                        item.LastSyncDate = featureService.ChangeTrackingInfo.LastSyncDate.TimeStampAsDateTime();
                    }
                    break;
                case PortalItemType.SceneService:
                    var sceneService = data as SceneService;
                    item.Capabilities = sceneService.Capabilities;
                    item.ServiceItemId = sceneService.ServiceItemId;
                    // A LastCached value of zero or less is treated as "never cached" and leaves
                    // item.LastCached unchanged.
                    if (sceneService.LastCached > 0)
                    {
                        item.LastCached = sceneService.LastCached.TimeStampAsDateTime();
                    }
                    break;
                case PortalItemType.MapService:

                    var mapService = data as MapService;
                    item.Size = mapService.Size;
                    item.HasVersionedData = mapService.HasVersionedData;
                    item.Capabilities = mapService.Capabilities;
                    item.SyncEnabled = mapService.SyncEnabled;
                    item.IsTiled = mapService.IsTiled;
                    item.ServiceItemId = mapService.ServiceItemId;
                    if (mapService.ChangeTrackingInfo != null)
                    {
                        item.LastSyncDate = mapService.ChangeTrackingInfo.LastSyncDate.TimeStampAsDateTime();
                    }
                    break;
            }
        }

        #endregion layers ophalen

        #region recordcount

        /// <summary>
        /// Parallel.ForEach blocks the calling thread until every count query finishes, so the
        /// returned task is already completed. Every element of Layers and Tables must be an
        /// ArcGISServiceItem, or Cast throws.
        /// </summary>
        private Task SetRecordCount(ArcGISItem item)
        {
            _log.Info($"[time] start SetRecordCount {item.Url} - {item.Id}");
            var tokenMode = item.Access != PortalAccess.Public
                ? TokenMode.ServerToken
                : TokenMode.PortalToken;
            // A null Layers or Tables list contributes nothing, and null entries are dropped
            // before querying.
            var serviceItems = item.Layers?
                .Cast<ArcGISServiceItem>()
                .Where(x => x != null)
                .ToList() ?? new List<ArcGISServiceItem>();
            serviceItems.AddRange(item.Tables?
                .Cast<ArcGISServiceItem>()
                .Where(x => x != null)
                .ToList() ?? new List<ArcGISServiceItem>());

            Parallel.ForEach(serviceItems, (serviceItem) =>
            {
                GetLayerOrTableRecordCount(serviceItem, item.Url, tokenMode);
            });
            _log.Info($"[time] end SetRecordCount {item.Url} - {item.Id}");
            return Task.CompletedTask;
        }

        private void GetLayerOrTableRecordCount(ArcGISServiceItem item, Uri serviceUrl, TokenMode tokenMode)
        {
            var layerOrTableUrl = new Uri($"{serviceUrl}/{item.Id}");
            // When the service URL is itself a single layer, the Id is not appended and the layer
            // URL is used as is.
            layerOrTableUrl = serviceUrl.IsSingleLayer()
                 ? new Uri($"{serviceUrl}")
                 : layerOrTableUrl;

            var recordCountUrl = new Uri($"{layerOrTableUrl}/query?where=1=1&returnCountOnly=true");
            var recordCount = GetDataFromPortal<RecordCount>(recordCountUrl, tokenMode, false);
            if (recordCount != null)
            {
                // A failed request leaves RecordCount at its previous value and only logs the URL
                // and token mode.
                item.RecordCount = recordCount.Count;
            }
            else
            {
                _log.Error($"issue retrieving layer/tables count:{recordCountUrl} - {tokenMode}");
            }
        }

        #endregion

        #region attachments

        /// <summary>
        /// Only layers and tables that report HasAttachments are queried, each on its own
        /// thread-pool task. The returned task completes when all of them finish.
        /// </summary>
        private Task SetAttachments(ArcGISItem item)
        {
            _log.Info($"[time] start SetAttachments {item.Url} - {item.Id}");
            var tasks = new List<Task>();
            var tokenMode = item.Access != PortalAccess.Public
                ? TokenMode.ServerToken
                : TokenMode.PortalToken;
            var serviceItems = item.Layers?
                .Cast<ArcGISServiceItem>()
                .Where(x => x != null)
                .ToList() ?? new List<ArcGISServiceItem>();
            serviceItems.AddRange(item.Tables?
                .Cast<ArcGISServiceItem>()
                .Where(x => x != null)
                .ToList() ?? new List<ArcGISServiceItem>());
            var attachmentItems = new List<ArcGISServiceItem>();
            if (serviceItems != null)
            {
                attachmentItems.AddRange(serviceItems.Where(x => x.HasAttachments));
            }

            foreach (var serviceItem in attachmentItems)
            {
                var task = Task.Run(
                 () =>
                 {
                     GetAttachmentsInfo(serviceItem, item.Url, tokenMode);
                 });
                tasks.Add(task);
            }
            _log.Info($"[time] end SetAttachments {item.Url} - {item.Id}");
            return Task.WhenAll(tasks);
        }

        private void GetAttachmentsInfo(ArcGISServiceItem item, Uri serviceUrl, TokenMode tokenMode)
        {
            var layerOrTableUrl = new Uri($"{serviceUrl}/{item.Id}");
            layerOrTableUrl = serviceUrl.IsSingleLayer()
                 ? new Uri($"{serviceUrl}")
                 : layerOrTableUrl;
            // definitionExpression=1=1 matches every feature, so attachment info is requested for
            // the whole layer or table.
            var attachmentsInfoUrl = new Uri($"{layerOrTableUrl}/queryAttachments?definitionExpression=1=1");

            var queryAttachments = this.GetDataFromPortal<ArcGISAttachmentData>(attachmentsInfoUrl, tokenMode, false, _arcgisClient);
            if (queryAttachments != null)
            {
                // Flattens the attachment groups of all features into one list. If
                // AttachmentGroups is null, Attachments becomes null.
                item.Attachments = queryAttachments?.AttachmentGroups?.SelectMany(x => x.AttachmentInfos).Select(x => x).ToList();
            }
            else
            {
                _log.Error($"issue retrieving attachments info:{attachmentsInfoUrl} - {tokenMode}");
            }
        }

        #endregion
    }
}
