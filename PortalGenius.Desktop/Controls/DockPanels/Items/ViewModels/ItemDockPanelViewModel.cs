/*
 * Loads what the item panel shows for one item from the local database. Setting Item rebuilds the
 * Tags, Tables, Layers, Groups and Relationships collections, and each query is filtered by the
 * project content id that the Project setter looked up. Groups and relationship targets are
 * matched against the AllGroups and AllItems lists supplied by the hosting control. Neither
 * Project nor those lists trigger a reload, so their values at the moment Item is assigned decide
 * the result.
 */
using log4net;
using MvvmCross;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using gardaNix.PortalGenius.Database;
using gardaNix.PortalGenius.Domain;

namespace gardaNix.PortalGenius.Desktop.Controls.DockPanels.Items.ViewModels
{
    internal class ItemDockPanelViewModel : MvxViewModel
    {
        private PortalGeniusItem _item;
        /// <summary>
        /// Used as the key by every query in SetData. It stays 0 until a Project with a positive Id
        /// arrives and keeps its last value afterwards.
        /// </summary>
        private int _projectContentId;
        private PortalGeniusProject _project;
        private readonly IPortalGeniusLocalDatabase _database;
        private readonly ILog _log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private ObservableCollection<string> _tags;
        private ObservableCollection<PortalGeniusLayer> _layers;
        private ObservableCollection<PortalGeniusTable> _tables;
        private ObservableCollection<PortalGeniusGroup> _groups;
        private ObservableCollection<PortalGeniusEntityRelationship> _relationships;

        public ItemDockPanelViewModel()
        {
            _database = Mvx.IoCProvider.Resolve<IPortalGeniusLocalDatabase>();
        }

        public PortalGeniusItem Item
        {
            get => _item;
            set
            {
                SetProperty(ref _item, value);
                // Runs after the backing field is updated and on every set, even when the same
                // item is assigned again.
                SetData();
            }
        }

        public ObservableCollection<PortalGeniusGroup> Groups
        {
            get => _groups;
            set => SetProperty(ref _groups, value);
        }

        public ObservableCollection<string> Tags
        {
            get => _tags;
            set => SetProperty(ref _tags, value);
        }

        public ObservableCollection<PortalGeniusTable> Tables
        {
            get => _tables;
            set => SetProperty(ref _tables, value);
        }

        public ObservableCollection<PortalGeniusLayer> Layers
        {
            get => _layers;
            set => SetProperty(ref _layers, value);
        }

        public ObservableCollection<PortalGeniusEntityRelationship> Relationships
        {
            get => _relationships;
            set => SetProperty(ref _relationships, value);
        }

        private void SetData()
        {
            // A null item leaves the previously loaded collections in place rather than clearing
            // them.
            if (Item == null)
            {
                return;
            }

            // The item's own tag count only decides whether to query. The listed tags come from
            // database rows matching this project content and item id.
            if (Item.Tags.Count > 0)
            {
                var databaseTag = _database.PortalGeniusTag.Where(x => x.ProjectContentsId == _projectContentId && x.EntityId.Equals(Item.Id));
                Tags = new ObservableCollection<string>(databaseTag.Select(x => x.Tag).ToList());
            }
            else
            {
                Tags = new ObservableCollection<string>();
            }

            var serviceTables = _database.PortalGeniusServiceTables.Where(x => x.ProjectContentsId == _projectContentId && x.ItemId.Equals(Item.Id));
            var pgTables = new List<PortalGeniusTable>();
            serviceTables.ToList().ForEach(x =>
            {
                pgTables.Add(x.ToPGEntity());
            });
            Tables = new ObservableCollection<PortalGeniusTable>(pgTables);

            var serviceLayers = _database.PortalGeniusServiceLayers.Where(x => x.ProjectContentsId == _projectContentId && x.ItemId.Equals(Item.Id));
            var pgLayers = new List<PortalGeniusLayer>();
            serviceLayers.ToList().ForEach(x =>
            {
                pgLayers.Add(x.ToPGEntity());
            });
            Layers = new ObservableCollection<PortalGeniusLayer>(pgLayers);

            if (Item.SharedInGroups.Count > 0)
            {
                // Only groups that also appear in AllGroups are shown. Database group ids with no
                // matching entry are dropped.
                var groupIds = _database.PortalGeniusGroupItems.Where(x => x.ProjectContentsId == _projectContentId && x.ItemId.Equals(Item.Id)).Select(x => x.GroupId);
                var groups = AllGroups.Where(x => groupIds.Contains(x.Id));
                Groups = new ObservableCollection<PortalGeniusGroup>(groups);
            }
            else
            {
                Groups = new ObservableCollection<PortalGeniusGroup>();
            }

            if (Item.HasDependenciesOrReferences)
            {
                var pgRelationships = new List<PortalGeniusEntityRelationship>();

                // The first filter admits rows touching the item at either end, and the second
                // drops rows pointing to it, so only rows where the item is the source remain.
                // Dependencies come before references, and other types are left out. For item A
                // with rows A→B dependency, C→A reference and A→D reference, the result is B then
                // D.
                var relationships = _database.PortalGeniusEntityRelationships
                    .Where(x => x.ProjectContentsId == _projectContentId && (x.FromEntityId.Equals(Item.Id) || x.ToEntityId.Equals(Item.Id)))
                    .Where(x => x.RelationshipType == PortalGeniusRelationshipType.Dependency && !x.ToEntityId.Equals(Item.Id))
                .Concat(_database.PortalGeniusEntityRelationships.Where(x => x.ProjectContentsId == _projectContentId && (x.FromEntityId.Equals(Item.Id) || x.ToEntityId.Equals(Item.Id))).Where(x => x.RelationshipType == PortalGeniusRelationshipType.Reference && !x.ToEntityId.Equals(Item.Id)));

                foreach (var relationship in relationships)
                {
                    var rel = CreateRelation(relationship);
                    // CreateRelation returns null only when a group target is missing from
                    // AllGroups, and such relations are left out of the list.
                    if (rel != null)
                    {
                        pgRelationships.Add(rel);
                    }
                }
                Relationships = new ObservableCollection<PortalGeniusEntityRelationship>(pgRelationships);
            }
            else
            {
                Relationships = new ObservableCollection<PortalGeniusEntityRelationship>();
            }
        }

        private PortalGeniusEntityRelationship CreateRelation(Database.Domain.DatabaseEntityRelationship relationship)
        {
            var relation = relationship.ToPGEntity();

            // Without a target id, the relation is returned as ToPGEntity produced it.
            if (!string.IsNullOrEmpty(relation.ToEntityID))
            {
                // For a group target, the group's title, description and owner are copied, and the
                // code then continues to the item lookup below.
                if (relationship.Type == PortalGeniusEntityRelationshipType.GroupId)
                {
                    var relatedGroup = AllGroups.FirstOrDefault(x => x.Id.Equals(relation.ToEntityID));
                    if (relatedGroup == null)
                    {
                        _log.Error($"relatedgroup for to-entity with id '{relation.ToEntityID}' not found");
                        return null;
                    }

                    relation.Title = relatedGroup.Title;
                    relation.Description = relatedGroup.Description;
                    relation.Owner = relatedGroup.Owner.Username;
                }

                // This lookup also runs for group targets. If no item shares the group's id, the
                // relation keeps the group details but its Type becomes Unknown.
                var relatedItem = AllItems.FirstOrDefault(x => x.Id.Equals(relation.ToEntityID));
                if (relatedItem == null)
                {
                    _log.Warn($"item {relationship.FromEntityId} heeft een {relationship.Type} met {relationship.ToEntityId} maar dat item kan niet gevonden worden");
                    relation.Type = PortalGeniusItemType.Unknown;
                    return relation;
                }

                // A row with its own subtitle keeps the title it got from ToPGEntity. Otherwise
                // the related item's title is used.
                if (string.IsNullOrEmpty(relationship.SubTitle))
                {
                    relation.Title = relatedItem.Title;
                }
                relation.Type = relatedItem.Type;
                relation.Description = relatedItem.Description;
                relation.Owner = relatedItem.Owner?.Username;
            }

            return relation;
        }

        public PortalGeniusProject Project
        {
            get => _project;
            set
            {
                SetProperty(ref _project, value);
                // A null project or an Id of 0 or less skips the lookup. First throws if no
                // PortalContents row belongs to the project.
                if (value != null && value.Id > 0)
                {
                    var databaseProjectContent = _database.PortalContents.First(x => x.DatabaseProjectId == value.Id);
                    _projectContentId = databaseProjectContent.Id;
                }
            }
        }

        /// <summary>
        /// Assigned by ItemDockPanel without change notification. SetData and CreateRelation read
        /// these lists, so they must be set before Item whenever the item has groups or
        /// relationships.
        /// </summary>
        public List<PortalGeniusGroup> AllGroups { get; internal set; }

        public List<PortalGeniusItemSimplified> AllItems { get; internal set; }
    }
}
