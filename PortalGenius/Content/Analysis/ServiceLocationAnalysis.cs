/*
 * Classifies service items and service relationships as External when their absolute URL contains
 * any configured server string, compared case-insensitively, and as Hosted otherwise. Items that
 * are not ArcGIS service types, items that are views, and items without a usable absolute URL get
 * Unknown. ExecuteOnItems sets items first and then relationships. Both passes share one per-URI
 * cache, so a URL is classified only once. Only the synchronous entry point is supported.
 */
using log4net;
using gardaNix.PortalGenius.Database.Domain;
using gardaNix.PortalGenius.Domain;
using gardaNix.PortalGenius.Domain.ArcGIS;

namespace gardaNix.PortalGenius.Content.Analysis
{
    [Obsolete(
        "19-05-2021, deze analyse moet herschreven worden want de manier waarop wordt bepaald dat services hosted/non-hosted is niet goed")]
    internal class ServiceLocationAnalysis : IPortalGeniusAnalysis
    {
        /// <summary>
        /// Matched as plain substrings of the whole URL. A server entry "maps" would therefore
        /// match any URL containing "maps" anywhere, including the path.
        /// </summary>
        private readonly IEnumerable<string> _servers;
        private readonly ILog _log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// A plain Dictionary that is filled during a run, so the analysis must be used from one
        /// thread at a time.
        /// </summary>
        private readonly Dictionary<Uri, ServiceLocation> _urlServiceLocations;

        public ServiceLocationAnalysis(IEnumerable<string> servers)
        {
            _servers = servers;
            _urlServiceLocations = new Dictionary<Uri, ServiceLocation>();
        }

        public void ExecuteOnItems(List<DatabaseItem> items)
        {
            SetServiceLocationForItems(items);
            SetServiceLocationForRelationships(items);
        }

        private void SetServiceLocationForRelationships(List<DatabaseItem> items)
        {
            var itemsWithServiceRelationships = items
                .Where(x => x.Relationships.Any(y => y.Type == PortalGeniusEntityRelationshipType.Service));

            foreach (var item in itemsWithServiceRelationships)
            {
                // Unlike the availability analysis, all service relationships are classified here,
                // not only external ones.
                var urlRelationships = item
                    .Relationships.Where(x => x.Type == PortalGeniusEntityRelationshipType.Service);

                SetServiceLocationForRelationships(urlRelationships);
            }
        }
        private void SetServiceLocationForRelationships(IEnumerable<DatabaseEntityRelationship> urlRelationships)
        {
            foreach (var relationship in urlRelationships)
            {
                // Relationships whose Url is not an absolute URI are skipped and keep their
                // previous ServiceLocation.
                if (Uri.TryCreate(relationship.Url, UriKind.Absolute, out var serviceUri))
                {
                    relationship.ServiceLocation = DetermineServiceLocation(serviceUri);
                }
            }
        }
        private void SetServiceLocationForItems(IEnumerable<DatabaseItem> items)
        {
            foreach (var item in items)
            {
                // Non-service types and views are never matched against the server list.
                if (!PortalGeniusItem.ArcGISServiceTypes.Contains(item.Type) || item.IsView)
                {
                    item.ServiceLocation = ServiceLocation.Unknown;
                }
                else
                {
                    var serviceUri = item.ServiceUrl;
                    // A missing or relative URL cannot be matched, so the item gets Unknown.
                    if (serviceUri == null || !serviceUri.IsAbsoluteUri || string.IsNullOrEmpty(serviceUri.AbsoluteUri))
                    {
                        item.ServiceLocation = ServiceLocation.Unknown;
                    }
                    else
                    {
                        item.ServiceLocation = DetermineServiceLocation(serviceUri);
                    }
                }
            }
        }

        private ServiceLocation DetermineServiceLocation(Uri serviceUri)
        {
            // Returns the cached classification for a URI already seen in either pass.
            if (_urlServiceLocations.ContainsKey(serviceUri))
            {
                return _urlServiceLocations[serviceUri];
            }
            // Both sides are lowercased so the substring match ignores case.
            var uri = serviceUri.AbsoluteUri.ToLowerInvariant();
            var serviceLocation = _servers.Any(x => uri.Contains(x.ToLowerInvariant()))
                ? ServiceLocation.External
                : ServiceLocation.Hosted;
            // Add cannot meet a duplicate key here, because the lookup above returned for any
            // cached URI.
            _urlServiceLocations.Add(serviceUri, serviceLocation);

            return serviceLocation;
        }

        public Task ExecuteOnItemsAsync(List<DatabaseItem> items)
        {
            // Callers must use ExecuteOnItems instead.
            throw new NotSupportedException();
        }
    }
}
