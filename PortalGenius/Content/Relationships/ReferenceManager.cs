/*
 * Turns the dependency links that items hold into reverse Reference links stored on the items they
 * point to, and links groups to the items that name them. SetReferencesForPortalGeniusItem scans
 * items whose type is in PortalGeniusItem.ItemTypesForReferences and that have relationships. It
 * queues new links in a list and only after the scan passes them to AddNewReferencesToItems, which
 * groups them by target item and appends them. SetReferencesForPortalGeniusGroup adds a link to
 * the group named by an item's GroupId relationship. Both methods read and change the Items and
 * Groups of the shared _content in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using gardaNix.PortalGenius.Database.Domain;
using gardaNix.PortalGenius.Domain;
using log4net;

namespace gardaNix.PortalGenius.Content.Relationships
{
    /// <summary>
    /// This class resolves all the known references and stores them as a dependency of the referenced item. 
    /// </summary>
    internal class ReferenceManager
    {
        private readonly ILog _log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Content searched by both passes; the new links are appended to the Relationships of its
        /// items and groups.
        /// </summary>
        private readonly DatabaseProjectContent _content;

        public ReferenceManager(DatabaseProjectContent content)
        {
            _content = content;
        }

        /// <summary>
        /// For each source item, follows each dependency to its target item and queues a Reference
        /// link from the target back to the source. Example: if item A holds a dependency To B, B
        /// gets a link From B To A.
        /// </summary>
        public void SetReferencesForPortalGeniusItem()
        {
            // Items of other types, or with an empty Relationships list, are never used as
            // sources.
            var referencesItems = _content.Items
                                          .Where(x => PortalGeniusItem.ItemTypesForReferences
                                                                      .Contains(x.Type))
                                          .Where(x => x.Relationships.Count > 0)
                                          .ToList();

            var newReferences = new List<DatabaseEntityRelationship>();

            foreach (var itemWithDependencies in referencesItems)
            {
                var itemWithDependenciesId = itemWithDependencies.EntityId;
                _log.Debug($"{itemWithDependenciesId} heeft {itemWithDependencies.Relationships.Count} relationships ");

                // Only relationships with a FromEntityId and a ToEntityId are followed; the target is
                // looked up by ToEntityId, so a dependency that carries only a Url is skipped.
                foreach (var dependency in itemWithDependencies.Relationships.Where(x => !string.IsNullOrEmpty(x.FromEntityId) && !string.IsNullOrEmpty(x.ToEntityId)))
                {
                    // The first item with a matching EntityId is the target; a dependency whose
                    // target is not in the content is logged and dropped.
                    var referencedItem = _content.Items
                                                 .FirstOrDefault(x => x.EntityId
                                                                       .Equals(dependency.ToEntityId));
                    if (referencedItem == null)
                    {
                        _log.Warn("reference item not found");
                        continue;
                    }

                    // Skips the link when the referenced item already holds a Reference relationship
                    // back to this item, so running the pass again adds no duplicates from earlier
                    // runs.
                    var isReferenced = referencedItem.Relationships
                                                     .Where(x => x.ToEntityId != null)
                                                     .Any(x => x.ToEntityId
                                                                .Equals(itemWithDependencies.EntityId)
                            && x.RelationshipType == PortalGeniusRelationshipType.Reference
                        );

                    // A link from a non-view feature service to a view feature service is skipped,
                    // while a view pointing at a non-view still gets its back link.
                    var isReferencedItemView = referencedItem.Type == PortalGeniusItemType.FeatureService && referencedItem.IsView;
                    var isParentNonView = itemWithDependencies.Type == PortalGeniusItemType.FeatureService && !itemWithDependencies.IsView;

                    // Targets of these types never receive a back link, whatever the other checks
                    // give.
                    if (new List<PortalGeniusItemType> { PortalGeniusItemType.WebMappingApplication, PortalGeniusItemType.CodeAttachment, PortalGeniusItemType.WebExperience, PortalGeniusItemType.Dashboard, PortalGeniusItemType.InstantApp }.Contains(referencedItem.Type)
                                || isReferenced
                                || (isParentNonView && isReferencedItemView))
                        continue;

                    // When the dependency's LayerId resolves to a layer or table name on the
                    // target, that name becomes the Title and the source title moves to SubTitle.
                    // Otherwise Title is the source title and SubTitle stays null. Example: a
                    // layer named Parcels on target B, reached from source titled City Map, gives
                    // Title Parcels and SubTitle City Map.
                    var layerOrTableName = referencedItem.GetLayerOrTableNameById(dependency.LayerId);

                    var entityRelationship = new DatabaseEntityRelationship
                    {
                        FromEntityId = referencedItem.EntityId,
                        ToEntityId = itemWithDependencies.EntityId,
                        Title = layerOrTableName ?? itemWithDependencies.Title,
                        RelationshipType = PortalGeniusRelationshipType.Reference,
                        Type = PortalGeniusEntityRelationshipType.Service,
                        SubTitle = layerOrTableName == null ? null : itemWithDependencies.Title,
                        LayerId = dependency.LayerId
                    };
                    newReferences.Add(entityRelationship);
                }
            }

            // Links are added only after both loops, so no Relationships list is changed while the
            // loops enumerate it, and links queued in this run are not seen by the isReferenced
            // check.
            AddNewReferencesToItems(newReferences);
        }

        /// <summary>
        /// Groups the queued links by FromEntityId, looks each target item up once per group and
        /// appends the whole group to its Relationships. A group whose item is not found is logged
        /// and discarded.
        /// </summary>
        private void AddNewReferencesToItems(List<DatabaseEntityRelationship> newReferences)
        {
            var groupedReferences = newReferences.GroupBy(x => x.FromEntityId);

            foreach (var groupOfReferences in groupedReferences)
            {
                var referencedItem = _content.Items.FirstOrDefault(x => x.EntityId.Equals(groupOfReferences.Key));
                if (referencedItem == null)
                {
                    _log.Warn("item not found with id: " + groupOfReferences.Key);
                    continue;
                }

                referencedItem.Relationships.AddRange(groupOfReferences);
            }
        }

        /// <summary>
        /// For each reference-type item with at least one GroupId relationship, adds to that group
        /// a Reference link pointing at the item. It does not check the group's existing
        /// relationships before adding.
        /// </summary>
        public void SetReferencesForPortalGeniusGroup()
        {
            var referenceItems = _content.Items
                                         .Where(x => PortalGeniusItem.ItemTypesForReferences
                                                                     .Contains(x.Type))
                                         .Where(x => x.Relationships.Count > 0)
                                         .Where(x => x.Relationships
                                                      .Any(y => y.Type == PortalGeniusEntityRelationshipType.GroupId))
                                         .ToList();
            foreach (var portalGeniusItem in referenceItems)
            {
                // First cannot fail because the query above kept only items with a GroupId
                // relationship. Only the first such relationship is used, so an item listing
                // several groups is linked to one. Its ToEntityId holds the group id.
                var groupDependency = portalGeniusItem.Relationships
                                                      .First(x => x.Type == PortalGeniusEntityRelationshipType.GroupId);

                var groupId = groupDependency.ToEntityId;

                // The id is looked up among Groups, not Items; a missing group is logged and the
                // item skipped.
                var groupItem = _content.Groups.FirstOrDefault(x => x.EntityId.Equals(groupId));
                if (groupItem == null)
                {
                    _log.Warn("reference group not found");
                    continue;
                }

                // Unlike item back links, this link carries no LayerId or SubTitle and is titled
                // with the item's own title.
                var entityRelationship = new DatabaseEntityRelationship
                {
                    FromEntityId = groupItem.EntityId,
                    ToEntityId = portalGeniusItem.EntityId,
                    Title = portalGeniusItem.Title,
                    RelationshipType = PortalGeniusRelationshipType.Reference,
                    Type = PortalGeniusEntityRelationshipType.Service
                };

                groupItem.Relationships.Add(entityRelationship);
            }
        }

    }
}
