/*
 * Fills the Relationships lists of the project's content items, holding the content and the portal
 * uri for all steps. The app, web map and web scene passes delegate to per-type retrievers and
 * append what they return. The feature service pass turns Reference links into reverse Dependency
 * links on the referenced items. The last pass gives url-only item links of web maps the id of a
 * service item with a matching service url, so it only finds links that web map items already
 * hold.
 */
using System.Collections.Generic;
using System.Linq;
using gardaNix.PortalGenius.ArcGIS.Domain.Extensions;
using gardaNix.PortalGenius.Database.Domain;
using gardaNix.PortalGenius.Domain;

namespace gardaNix.PortalGenius.Content.Relationships
{
    internal class DependencyManager
    {
        private readonly log4net.ILog _log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private DatabaseProjectContent _content;
        private System.Uri _portalUri;

        public DependencyManager(DatabaseProjectContent content, System.Uri portalUri)
        {
            _content = content;
            _portalUri = portalUri;
        }

        /// <summary>
        /// Retrievers are built once and reused for every item; unsupported and unlisted types get
        /// an empty list, so AddRange appends nothing for them.
        /// </summary>
        public void SetRelationsForWebMappingApplications()
        {
            var webApp = new WebAppBuilderDependenciesRetriever();
            var configurableAppDependenciesRetriever = new ConfigurableAppDependenciesRetriever(_portalUri);
            foreach (var item in _content.Items)
            {
                var relations = new List<DatabaseEntityRelationship>();
                switch (item.Type)
                {
                    case PortalGeniusItemType.ConfigurableApp:
                        relations =
                            configurableAppDependenciesRetriever.RetrieveDependenciesForConfigurableAppApplication(item);
                        break;
                    case PortalGeniusItemType.WebAppBuilderApp:
                        relations = webApp.RetrieveDependenciesForWebAppBuilderApplication(item);
                        break;
                    case PortalGeniusItemType.StoryMap:
                        _log.Warn(item.EntityId + " is storymap, currently not supported");
                        break;
                    case PortalGeniusItemType.RegisteredApp:
                        _log.Warn(item.EntityId + " is registered app, not supported for dependencies");
                        break;
                }

                item.Relationships.AddRange(relations);
            }
        }

        public void SetRelationsForWebMaps()
        {
            var webMap = new WebMapDependenciesRetriever();
            foreach (var item in _content.Items.Where(x => x.Type == PortalGeniusItemType.WebMap))
            {
                item.Relationships.AddRange(webMap.RetrieveDependenciesForWebMap(item));
            }
        }

        public void SetRelationsForWebscenes()
        {
            var webMap = new WebSceneDependenciesRetriever();
            foreach (var item in _content.Items.Where(x => x.Type == PortalGeniusItemType.WebScene))
            {
                item.Relationships.AddRange(webMap.RetrieveDependenciesForWebScene(item));
            }
        }

        public void SetRelationsForFeatureServices()
        {
            // For example, a feature service F with a Reference ItemId link to item A gives A a
            // Dependency link to F, unless A already has a Dependency link to F.
            foreach (var item in _content.Items.Where(x => x.Type == PortalGeniusItemType.FeatureService && x.Relationships.Any(y => y.RelationshipType == PortalGeniusRelationshipType.Reference)))
            {
                foreach (var relationship in item.Relationships.Where(x => x.RelationshipType == PortalGeniusRelationshipType.Reference && x.Type == PortalGeniusEntityRelationshipType.ItemId))
                {
                    // Targets that are not present in the content are skipped.
                    var dependantItem = _content.Items.FirstOrDefault(x => x.EntityId.Equals(relationship.ToEntityId));
                    if (dependantItem != null)
                    {
                        if (dependantItem.Relationships.Any(x => x.RelationshipType == PortalGeniusRelationshipType.Dependency && x.ToEntityId != null && x.ToEntityId.Equals(item.EntityId)))
                        {
                            continue;
                        }

                        var dependency = new DatabaseEntityRelationship()
                        {
                            ToEntityId = item.EntityId, Type = PortalGeniusEntityRelationshipType.ItemId, FromEntityId = dependantItem.EntityId, RelationshipType = PortalGeniusRelationshipType.Dependency
                        };
                        dependantItem.Relationships.Add(dependency);
                    }
                }
            }
        }

        public void SetRelationshipsToExistingItems()
        {
            // Service items are collected once with ToList, so the list is not re-enumerated for
            // every relationship.
            var services = _content.Items.Where(x => PortalGeniusItem.ServiceTypes.Contains(x.Type)).ToList();

            foreach (var item in _content.Items.Where(x =>
                x.Type == PortalGeniusItemType.WebMap && x.Relationships.Any()))
            {
                // Only ItemId links that have a url but no target id yet are resolved.
                foreach (var relationship in item.Relationships.Where(x =>
                    x.ToEntityId == null && x.Url != null && x.Type == PortalGeniusEntityRelationshipType.ItemId))
                {
                    System.Uri uri;
                    // A url that System.Uri rejects is logged and left unresolved rather than
                    // stopping the pass.
                    try
                    {
                        uri = new System.Uri(relationship.Url);
                    }
                    catch (System.Exception e)
                    {
                        _log.Error(relationship.Url + " - " + e.Message);
                        continue;
                    }

                    // When IsSingleLayer holds, the url is replaced by the result of
                    // GetServiceUrlOfSingleLayer before it is matched against service urls.
                    if (uri.IsSingleLayer())
                    {
                        uri = uri.GetServiceUrlOfSingleLayer();
                    }

                    // The first service whose ServiceUrl IsEqual to the uri wins; with no match,
                    // the link keeps a null ToEntityId.
                    var foundService = services.FirstOrDefault(x => x.ServiceUrl.IsEqual(uri));
                    if (foundService != null)
                    {
                        _log.Debug("item found for this relationship in the webmap, url: " + relationship.Url);
                        relationship.ToEntityId = foundService.EntityId;
                    }
                }
            }
        }
    }
}
