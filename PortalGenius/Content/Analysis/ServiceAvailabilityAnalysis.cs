/*
 * Checks whether the services behind portal items, and behind their external service
 * relationships, still respond, and marks broken items, views and relationships.
 * ExecuteOnItemsAsync builds one validator per item type, then checks items with service URLs in
 * parallel, and only afterwards checks relationships. Both phases share _serviceUris, a per-URI
 * cache of broken flags. The relationship phase therefore reuses results from the item phase and
 * skips URIs already checked. ExecuteOnItemsAsync must run first, because it sets _items and
 * _validators, which every other method reads.
 */
using log4net;
using gardaNix.PortalGenius.ArcGIS;
using gardaNix.PortalGenius.ArcGIS.Authentication;
using gardaNix.PortalGenius.Content.Analysis.ServiceAvailabilityValidators;
using gardaNix.PortalGenius.Database.Domain;
using gardaNix.PortalGenius.Domain;
using gardaNix.PortalGenius.Domain.ArcGIS;
using gardaNix.PortalGenius.Library;
using System.Collections.Concurrent;

namespace gardaNix.PortalGenius.Content.Analysis
{
    internal class ServiceAvailabilityAnalysis : IPortalGeniusAnalysis
    {
        private static readonly ILog _log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Broken flag per service URI, where true means broken. Item tasks write to it
        /// concurrently, and the relationship phase reads it to avoid probing the same URI twice.
        /// </summary>
        private readonly ConcurrentDictionary<Uri, bool> _serviceUris;
        private readonly TokenInformation _token;
        private readonly int _webclientTimeOut;
        private readonly ArcGISPortalType _portalType;

        /// <summary>
        /// Keyed by item type; only the five types listed in ExecuteOnItemsAsync have a validator,
        /// so other types are never checked.
        /// </summary>
        private Dictionary<PortalGeniusItemType, IUrlValidator> _validators;
        private List<DatabaseItem> _items;

        /// <summary>
        /// The token information comes from the portal settings, and the timeout is passed
        /// unchanged to every validator's web client.
        /// </summary>
        public ServiceAvailabilityAnalysis(ArcGISPortalSettings settings, int webclientTimeOut = 5000)
        {
            _portalType = settings.PortalType;
            _token = new TokenInformation(settings.RefreshToken, settings.AccessToken, settings.PortalUri);
            _webclientTimeOut = webclientTimeOut;
            _serviceUris = new();
        }

        public void ExecuteOnItems(List<DatabaseItem> items)
        {
            // Only the asynchronous entry point is supported.
            throw new NotSupportedException();
        }
        public async Task ExecuteOnItemsAsync(List<DatabaseItem> items)
        {
            _log.Info("[time] start check availability");
            _items = items;
            // The token is fetched once per run and shared by the Esri validators; the WMS and WFS
            // validators send no token.
            var token = _token.GetToken();
            _validators = new()
            {
                [PortalGeniusItemType.FeatureService] = new FeatureServiceValidator(token, _webclientTimeOut),
                [PortalGeniusItemType.MapService] = new MapServiceValidator(token, _webclientTimeOut),
                [PortalGeniusItemType.WMS] = new WMSValidator(_webclientTimeOut),
                [PortalGeniusItemType.WFS] = new WFSValidator(_webclientTimeOut),
                [PortalGeniusItemType.SceneService] = new SceneServiceValidator(token, _webclientTimeOut)
            };
            // The item phase must finish first so that relationships pointing at an item's service
            // URL take their result from the cache instead of new requests.
            await CheckItemsWithServiceUrls()
                .ConfigureAwait(false);
            await CheckItemsWithUrlRelationships()
                .ConfigureAwait(false);
            _log.Info("[time] end check availability");

        }

        private async Task CheckItemsWithUrlRelationships()
        {
            // Selects items with any Service relationship; the loop below then narrows each item's
            // relationships to external ones.
            var urlRelationships = _items
                .Where(x => x.Relationships.Any(y => y.Type == PortalGeniusEntityRelationshipType.Service));

            foreach (var item in urlRelationships)
            {
                var urlRelationshipsForItem = item
                    .Relationships.Where(x => x.Type == PortalGeniusEntityRelationshipType.Service && x.ServiceLocation == ServiceLocation.External);
                await SetServiceAvailabilityForRelationships(urlRelationshipsForItem);
            }
        }

        private async Task SetServiceAvailabilityForRelationships(IEnumerable<DatabaseEntityRelationship> urlRelationships)
        {
            foreach (var relationship in urlRelationships)
            {
                // Url must be an absolute URI, since the Uri constructor throws for anything else.
                var serviceUri = new Uri(relationship.Url);

                // An uncached URI is probed as a feature service and as a scene service, each with
                // public access (no token) and administrator access (token). Server portals also
                // probe it as a map service, for six probes in total.
                if (!_serviceUris.ContainsKey(serviceUri))
                {
                    ConcurrentBag<bool> status = new();

                    var tasks = new List<Task>{
                        CreateCheckRelationshipAvailabilityTask(PortalGeniusItemType.FeatureService, serviceUri, status,true),
                        CreateCheckRelationshipAvailabilityTask(PortalGeniusItemType.FeatureService, serviceUri, status,false),
                        CreateCheckRelationshipAvailabilityTask(PortalGeniusItemType.SceneService, serviceUri, status,true),
                        CreateCheckRelationshipAvailabilityTask(PortalGeniusItemType.SceneService, serviceUri, status,false)
                    };
                    if (_portalType == ArcGISPortalType.Server)
                    {
                        tasks.Add(CreateCheckRelationshipAvailabilityTask(PortalGeniusItemType.MapService, serviceUri, status, true));
                        tasks.Add(CreateCheckRelationshipAvailabilityTask(PortalGeniusItemType.MapService, serviceUri, status, false));
                    }
                    await Task.WhenAll(tasks)
                        .ConfigureAwait(false);
                    // True only if every probe reported broken, so one success marks the URI Ok.
                    // For example, probe flags {true, false, true, true} give false. The bag
                    // always holds at least four values, so it is never empty.
                    var allBroken = status.All(x => x);
                    _serviceUris.TryAdd(serviceUri, allBroken);
                }
                // Reads back either the value just added or the value cached earlier by the item
                // phase.
                _serviceUris.TryGetValue(serviceUri, out var isBroken);

                relationship.Status = isBroken ? PortalGeniusRelationshipStatus.ServiceBroken : PortalGeniusRelationshipStatus.Ok;
            }
        }

        /// <summary>
        /// Wraps the URI in a throwaway DatabaseItem so the ordinary item validator can be reused.
        /// Administrators access makes the Esri validators append the token, while Public access
        /// sends none.
        /// </summary>
        private Task CreateCheckRelationshipAvailabilityTask(PortalGeniusItemType serviceType, Uri uriTotest,
            ConcurrentBag<bool> status, bool accessIsPublic)
        {
            return Task.Run(() =>
            {
                var validator = _validators[serviceType];
                DatabaseItem databaseItem = new()
                {
                    ServiceUrl = uriTotest,
                    Access = accessIsPublic ? PortalGeniusAccessType.Public : PortalGeniusAccessType.Administrators,
                    Type = serviceType
                };
                 _log.Info(databaseItem.ServiceUrl);
                // The validator runs first in the condition below, so the request is made even
                // when the URI's type is not relevant. A broken result counts only when
                // GetServiceType reports a feature, map or scene service.
                var isRelevantServicetype = CheckForSpecificTypeOfService(databaseItem.ServiceUrl);
                if (validator.IsInValid(databaseItem) && isRelevantServicetype)
                {
                    databaseItem.ServiceUrlBroken = true;
                     _log.Warn($"{databaseItem.ServiceUrl} is broken: true");
                }
                // Each task adds exactly one flag, so the bag ends with one entry per probe.
                status.Add(databaseItem.ServiceUrlBroken);
            });
        }

        /// <summary>
        /// Returns true when GetServiceType maps the URI to a feature, map or scene service.
        /// </summary>
        private bool CheckForSpecificTypeOfService(Uri serviceUrl)
        {
            List<PortalGeniusItemType> validServiceTypes =
                new() { PortalGeniusItemType.FeatureService, PortalGeniusItemType.MapService, PortalGeniusItemType.SceneService };

            return validServiceTypes.Contains(serviceUrl.GetServiceType());
        }

        private async Task CheckItemsWithServiceUrls()
        {
            // Skips views and items whose location is Hosted; only External or Unknown locations
            // with a URL are checked.
            var servicesWithUrls = _items
                .Where(x => x.ServiceUrl != null && !x.IsView && (x.ServiceLocation == ServiceLocation.External || x.ServiceLocation == ServiceLocation.Unknown));

            var tasks = new List<Task>();
            foreach (var service in servicesWithUrls)
            {
                // Items of a type without a validator get no task and never enter the cache.
                if (_validators.ContainsKey(service.Type))
                {
                    var task = Task.Run(() =>
                    {
                        // The entry starts as not broken and is flipped only by a failing check.
                        // If items A and B share a URL and A passes but B fails, the entry ends
                        // true whichever task runs first.
                        _serviceUris.TryAdd(service.ServiceUrl, false);
                        if (_validators[service.Type].IsInValid(service))
                        {
                            service.ServiceUrlBroken = true;
                            _serviceUris.TryUpdate(service.ServiceUrl, true, false);
                            _log.Debug(service.ServiceUrlBroken);
                            // A broken service also breaks the views that reference it through
                            // ServiceReference relationships.
                            MarkReferencedViewsAsBroken(service.Relationships
                                .Where(x => x.RelationshipType == PortalGeniusRelationshipType.ServiceReference));
                        }
                    });
                    tasks.Add(task);
                }

            }
            await Task.WhenAll(tasks).ConfigureAwait(false);

        }
        /// <summary>
        /// Looks up each reference target by EntityId in the full item list. Targets that are
        /// missing or are not views are left untouched. It runs inside the parallel item tasks, so
        /// it sets flags on other items.
        /// </summary>
        private void MarkReferencedViewsAsBroken(IEnumerable<DatabaseEntityRelationship> references)
        {
            foreach (var reference in references)
            {
                var datasource =
                    _items.FirstOrDefault(x => x.EntityId.Equals(reference.ToEntityId));
                if (datasource != null && datasource.IsView)
                {
                    datasource.ServiceUrlBroken = true;
                }
            }
        }
    }
}
