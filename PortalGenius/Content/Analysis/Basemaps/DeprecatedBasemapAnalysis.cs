/*
 * Flags web maps and WMS operational layers whose related services fall under a deprecated basemap
 * URL. ExecuteOnItems keeps only those two item types and walks each item's relationships.
 * KnownServicesList decides whether a URL is deprecated. A hit marks both the relationship and its
 * owning item, and the relationship's title gets a suffix. Only the synchronous entry point works;
 * the async one throws NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using log4net;
using gardaNix.PortalGenius;
using gardaNix.PortalGenius.Database.Domain;
using gardaNix.PortalGenius.Domain;

namespace gardaNix.PortalGenius.Content.Analysis.Basemaps
{
    internal class DeprecatedBasemapAnalysis : IPortalGeniusAnalysis
    {
        private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly KnownServicesList _knownServices;

        public DeprecatedBasemapAnalysis()
        {
            // Built once per analysis instance, so the fixed URL tables are reused across all
            // items of a call.
            _knownServices = new KnownServicesList();
        }

        public void ExecuteOnItems(List<DatabaseItem> items)
        {
            items.Where(x => x.Type == PortalGeniusItemType.WebMap || x.Type == PortalGeniusItemType.OperationalLayerWms)
                .ForEach(CheckRelationshipsForDeprecatedBasemaps);
        }

        private void CheckRelationshipsForDeprecatedBasemaps(DatabaseItem item)
        {
            foreach (var relationship in item.Relationships)
            {
                // Skipping empty URLs here is required, because ContainsDeprecatedBaseMap calls
                // ToLowerInvariant on its argument and would fail on null.
                if (string.IsNullOrEmpty(relationship.Url))
                {
                    continue;
                }

                if (!_knownServices.ContainsDeprecatedBaseMap(relationship.Url))
                {
                    continue;
                }

                _log.Debug(relationship.Url + " is deprecated");

                // The suffix is appended to whatever title is already there.
                relationship.Title = relationship.Title + " (out of support)";
                relationship.DeprecatedBaseMap = true;
                item.ContainsDeprecatedBaseMap = true;
            }
        }

        public Task ExecuteOnItemsAsync(List<DatabaseItem> items)
        {
            throw new NotSupportedException();
        }
    }
}
