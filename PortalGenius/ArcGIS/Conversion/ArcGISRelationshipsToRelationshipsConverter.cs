/*
 * Turns the relationships recorded on ArcGIS portal items into relationship entries on the
 * matching database items. Each source item with relationships is matched to a database item by
 * id, and its related ids are added in two passes. Non-Service2Service links go first, always as
 * dependencies. Service2Service links follow, and their kind depends on the database item's type.
 * Both passes skip ids the item already links to by item id, so the second pass never duplicates
 * what the first added.
 */
using System.Collections.Generic;
using System.Linq;
using gardaNix.PortalGenius.ArcGIS.Domain;
using gardaNix.PortalGenius.Database.Domain;
using gardaNix.PortalGenius.Domain;

namespace gardaNix.PortalGenius.ArcGIS.Conversion
{
    internal class ArcGISRelationshipsToRelationshipsConverter
    {
        private readonly ArcGISPortalContent _arcgisData;
        private readonly DatabaseProjectContent _content;

        public ArcGISRelationshipsToRelationshipsConverter(ArcGISPortalContent arcgisData, DatabaseProjectContent content)
        {
            _arcgisData = arcgisData;
            _content = content;
        }

        public void SetDependenciesForRelationships()
        {
            // Nothing is added unless the database content is flagged as modified, so calling this
            // on unchanged content leaves every item's relationships as they were.
            if (!_content.DataIsModified)
            {
                return;
            }

            foreach (var item in _arcgisData.Items
                .Where(x => x.Relationships.Any()))
            {
                var dbEntity = FindPortalGeniusItem(item.Id);

                var distinctRelatedItemsWithoutServiceToWebAppRelationship = item.Relationships
                    .Where(x => x.Type != ArcGISRelationshipType.Service2Service)
                    .SelectMany(x => x.RelatedItems);

                CreateRelationships(dbEntity, distinctRelatedItemsWithoutServiceToWebAppRelationship, true);

                var onlyServiceToWebAppRelationship = item.Relationships
                    .Where(x => x.Type == ArcGISRelationshipType.Service2Service)
                    .SelectMany(x => x.RelatedItems);

                // Service2Service links from a WebExperience item become Composite; from any other
                // item type they become Dependency.
                var relationshipIsDependency = !(dbEntity.Type == PortalGeniusItemType.WebExperience);

                CreateRelationships(dbEntity, onlyServiceToWebAppRelationship, relationshipIsDependency);
            }
        }

        private void CreateRelationships(DatabaseItem databaseItem, IEnumerable<string> relatedItemsIds, bool relationshipIsTypeOfDependency)
        {
            var listOfDependencyIds = GetListOfDependencyIds(databaseItem);

            // Except yields each remaining id once, so repeated related ids add a single entry.
            // Ids already linked by item id are skipped, including ones added by the first pass
            // for this item. For example, with an existing link to A and related ids [A, B, B],
            // only B is added.
            foreach (var relatedItemId in relatedItemsIds.Except(listOfDependencyIds))
            {
                databaseItem.Relationships.Add(new DatabaseEntityRelationship
                {
                    RelationshipType = relationshipIsTypeOfDependency ? PortalGeniusRelationshipType.Dependency : PortalGeniusRelationshipType.Composite,
                    Type = PortalGeniusEntityRelationshipType.ItemId,
                    FromEntityId = databaseItem.EntityId,
                    ToEntityId = relatedItemId
                });
            }
        }

        private DatabaseItem FindPortalGeniusItem(string itemId)
        {
            // First throws when no database item has this id, so every source item with
            // relationships must already have a matching database item.
            return _content.Items.First(x => x.EntityId.Equals(itemId));
        }

        private IEnumerable<string> GetListOfDependencyIds(DatabaseEntity item)
        {
            return item.Relationships.Where(x => x.Type == PortalGeniusEntityRelationshipType.ItemId).Select(x => x.ToEntityId);
        }
    }
}
