/*
 * Validates each item's links to other items, groups and folders of one project content, sets a
 * status on each link, then derives the item's own state. An item with a broken service link
 * becomes Error, one with a missing target becomes Warning, and a non-Ok item pushes Warning onto
 * the items that depend on it. A second pass marks Ok item dependencies as possibly missing when
 * their target item ended up not Ok. Everything is written in place on the shared item and
 * relationship objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using log4net;
using gardaNix.PortalGenius.Database.Domain;
using gardaNix.PortalGenius.Domain;

namespace gardaNix.PortalGenius.Content.Analysis
{
    internal class BrokenDependenciesOrReferencesAnalysis : IPortalGeniusAnalysis
    {
        /// <summary>
        /// Same list as content.Items at construction; the main loop and the item-id lookup both
        /// use it.
        /// </summary>
        private List<DatabaseItem> _items;

        private readonly ILog _log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        
        private DatabaseProjectContent _content;

        public BrokenDependenciesOrReferencesAnalysis(DatabaseProjectContent content)
        {
            this._content = content;

            this._items = content.Items;
        }

        /// <summary>
        /// Marks every item with an ITEMID dependency on itemId as Warning, except items
        /// already at ERROR, so the stronger state is kept.
        /// </summary>
        private void UpdateDependencies(string itemId)
        {
            // Links with an empty target id are skipped; the whole content list is scanned once
            // for each non-Ok item.
            foreach (var item in this._content.Items.Where(x=>x.Relationships.Any(y=>y.Type == PortalGeniusEntityRelationshipType.ItemId && !string.IsNullOrEmpty(y.ToEntityId) && y.ToEntityId.Equals(itemId) && y.RelationshipType == PortalGeniusRelationshipType.Dependency)))
            {
                if (item.Status != PortalGeniusItemState.Error)
                {
                    item.Status = PortalGeniusItemState.Warning;
                }
            }
        }
        
        public void ExecuteOnItems(List<DatabaseItem> items)
        {
            this._log.Info("[time] start setbrokendependencies");
            
            // Items are visited in list order, so an item processed later can overwrite the
            // Warning that UpdateDependencies gave it earlier.
            foreach (var item in this._items.Where(x=>x.Relationships.Count > 0)){
                
                this._log.Debug(item.EntityId);
                
                var relationshipTypesToCheck = new List<PortalGeniusEntityRelationshipType>()
                {
                    PortalGeniusEntityRelationshipType.ItemId, PortalGeniusEntityRelationshipType.GroupId, PortalGeniusEntityRelationshipType.FolderId, PortalGeniusEntityRelationshipType.CATEGORY
                };
                
                // Category links are kept in this list even though the switch below does not
                // re-check them, so their existing status still counts toward the broken flags.
                var relationshipsToCheck = item.Relationships.Where(x => relationshipTypesToCheck.Contains(x.Type)).ToList();

                foreach (var relation in relationshipsToCheck)
                {
                    switch (relation.Type)
                    {
                        case PortalGeniusEntityRelationshipType.ItemId:
                            CheckItemIdRelationship(relation);
                            break;
                        case PortalGeniusEntityRelationshipType.FolderId:
                            CheckFolderIdRelation(relation);
                            break;
                        case PortalGeniusEntityRelationshipType.GroupId:
                            CheckGroupIdRelation(relation);
                            break;
                    }
                }

                // Statuses are read after the checks above, so they combine fresh results with
                // whatever status the links that were not re-checked already carried.
                var hasBrokenServiceUrls = relationshipsToCheck.Any(x => x.Status == PortalGeniusRelationshipStatus.ServiceBroken);
                var hasBrokenDependencies = relationshipsToCheck.Any(x => x.Status == PortalGeniusRelationshipStatus.ReferenceCouldBeMissing || x.Status == PortalGeniusRelationshipStatus.DependencyCouldBeMissing) ;

                // Unknown becomes Ok before the checks below; any other earlier state carries through
                // when nothing is broken.
                item.Status = item.Status == PortalGeniusItemState.Unknown ? PortalGeniusItemState.Ok : item.Status;

                // Example: links with DependencyCouldBeMissing and ServiceBroken give Warning here
                // and then Error just below; a missing link alone gives Warning; no broken link
                // leaves the result of the Unknown-to-Ok step.
                if (hasBrokenDependencies)
                {
                    item.Status = PortalGeniusItemState.Warning;
                }
            
                // ERROR is applied after Warning so a broken service link wins when both
                // are present.
                if (hasBrokenServiceUrls)
                {
                    item.Status = PortalGeniusItemState.Error;
                }

                // Any non-Ok state, whether Warning or Error set above or one carried in from
                // before, warns the items that depend on this one.
                if (item.Status != PortalGeniusItemState.Ok)
                {
                    UpdateDependencies(item.EntityId);
                }
            }
            
            foreach (var item in this._items.Where(x=>x.Relationships.Count > 0))
            {
                // Runs only after the first loop has settled every item's state, so the target
                // states read here are final.
                foreach (var relation in item.Relationships.Where(xx=> xx.Type == PortalGeniusEntityRelationshipType.ItemId && xx.RelationshipType == PortalGeniusRelationshipType.Dependency))
                {
                   
                    if (relation.Status == PortalGeniusRelationshipStatus.Ok)
                    {
                        // An Ok ItemId link had its target found in the first loop, or it would
                        // now carry a missing status; First throws if no item matches.
                        var toItem = this._content.Items.First(x=>x.EntityId.Equals(relation.ToEntityId));

                        if (toItem.Status != PortalGeniusItemState.Ok)
                        {
                            relation.Status = PortalGeniusRelationshipStatus.DependencyCouldBeMissing;  
                        }
                    }
                }
            }
            this._log.Info("[time] end setbrokendependencies");

        }

        private void CheckGroupIdRelation(DatabaseEntityRelationship relationship)
        {
            // A group link counts as present only when its target id equals the EntityId of a
            // group in the content; otherwise its status is left as it was.
            if(!this._content.Groups.Select(x => x.EntityId).Contains(relationship.ToEntityId))
            {  
                relationship.Status = relationship.RelationshipType == PortalGeniusRelationshipType.Dependency ? PortalGeniusRelationshipStatus.DependencyCouldBeMissing : PortalGeniusRelationshipStatus.ReferenceCouldBeMissing; 
            }
        }

        private void CheckFolderIdRelation(DatabaseEntityRelationship relationship)
        {
            var folderIds = new List<string>();
            // Folder ids are collected from every user's folders and rebuilt on each call, since
            // folders are held under users.
            _content.Users.ForEach(x=> folderIds.AddRange(x.Folders.Select(y=>y.FolderId)));
            
            if (!folderIds.Contains(relationship.ToEntityId))
            {
                relationship.Status = relationship.RelationshipType == PortalGeniusRelationshipType.Dependency ? PortalGeniusRelationshipStatus.DependencyCouldBeMissing : PortalGeniusRelationshipStatus.ReferenceCouldBeMissing;    
            }

        }

        private void CheckItemIdRelationship(DatabaseEntityRelationship relationship)
        {
            var dependencyItem = this._items.FirstOrDefault(x => x.EntityId.Equals(relationship.ToEntityId));

            if (dependencyItem == null)
            {
                // A Dependency link to an absent target becomes DependencyCouldBeMissing; any
                // other relationship type becomes ReferenceCouldBeMissing, as in the group and
                // folder checks.
                relationship.Status = relationship.RelationshipType == PortalGeniusRelationshipType.Dependency ? PortalGeniusRelationshipStatus.DependencyCouldBeMissing : PortalGeniusRelationshipStatus.ReferenceCouldBeMissing;                    
            }
            else
            {
                // A found target only changes the link when it is a service type; for other types
                // the link keeps its previous status.
                if (PortalGeniusItem.ServiceTypes.Contains(dependencyItem.Type))
                {
                    relationship.Status = dependencyItem.ServiceUrlBroken ? PortalGeniusRelationshipStatus.ServiceBroken : PortalGeniusRelationshipStatus.Ok;
                }
            }
        }

        public Task ExecuteOnItemsAsync(List<DatabaseItem> items)
        {
            // The work is only available through ExecuteOnItems.
            throw new NotSupportedException();
        }
    }
}
