/*
 * Builds the list of relationships from a web scene item to what it depends on. It converts the
 * item's JSON data through the base class's ConvertJson, then walks the operational layers,
 * basemap layers, ground layers and elevation layers. Each operational layer yields zero or more
 * records, depending on whether it is an untyped inline feature collection, a "Feature Collection"
 * layer, a group layer or an ordinary layer. Basemap, ground and elevation layers are stamped with
 * the scene id as parent and handed to a BaseMapDependencyRetriever. Finally every record gets the
 * scene as its source and a Reference relationship type.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using log4net;
using gardaNix.PortalGenius.ArcGIS.Domain;
using gardaNix.PortalGenius.Database.Domain;
using gardaNix.PortalGenius.Domain;

namespace gardaNix.PortalGenius.Content.Relationships
{
    internal class WebSceneDependenciesRetriever : DependenciesRetrieverBase
    {
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);
        /// <summary>
        /// Returns an empty list, not null, when the data is empty, equals the placeholder text or
        /// cannot be converted. Only the conversion failure also records a warning on the item. The
        /// webScene argument is dereferenced at once, so it must not be null.
        /// </summary>
        public List<DatabaseEntityRelationship> RetrieveDependenciesForWebScene(DatabaseItem webScene)
        {
            List<DatabaseEntityRelationship> entityDependencies = new List<DatabaseEntityRelationship>();

            if (string.IsNullOrEmpty(webScene.Data))
            {
                _log.Warn(webScene.EntityId + " heeft geen operational layers, uitzoeken wat voor webscene dit is");
                return entityDependencies;
            }

            // A case-sensitive exact match on this text returns quietly, with no log and no
            // warning.
            if (webScene.Data.Equals("no data available for item type: WebScene"))
            {
                return entityDependencies;
            }

           
            ArcGIS.Domain.WebScene webSceneData = ConvertJson<ArcGIS.Domain.WebScene>(webScene);

            if (webSceneData == null)
            {
                _log.Error("web scene data is null");
                // The warning goes on the item itself, so callers can see the failure even though
                // the list they get back is empty.
                webScene.Warnings.Add(new DatabaseEntityWarning()
                                      {
                                          Message = "json definition can't be converted to WebScene"
                                      });
                return entityDependencies;
            }

            if (webSceneData.OperationalLayers != null && webSceneData.OperationalLayers.Count > 0)
            {
                /* FOUND OPERATIONAL LAYERS */
                foreach (ArcGIS.Domain.OperationalLayer operationalLayer in webSceneData.OperationalLayers)
                {
                    // Starts as a record copying the layer's ItemId, Url and Title; the branches
                    // below adjust it or replace it.
                    DatabaseEntityRelationship opLayerRelationship = CreateDefaultOperationalLayerEntityDependency(operationalLayer);

                    // An untyped layer that carries an inline feature collection yields one
                    // Embedded relationship per collection layer, titled by its layer
                    // definition name. If the collection has no layers, nothing is added for this
                    // operational layer.
                    if (operationalLayer.Type == null && operationalLayer.FeatureCollection != null)
                    {
                        /* FOUND FEATURE COLLECTIONS LAYER IN OPERATIONAL LAYERS */
                        foreach (FeatureCollectionLayer collectionLayer in operationalLayer.FeatureCollection.Layers)
                        {
                            opLayerRelationship.Type = PortalGeniusEntityRelationshipType.Embedded;
                            opLayerRelationship.Title = collectionLayer.LayerDefinition.Name;
                            entityDependencies.Add(opLayerRelationship);
                            // A new record is created after each add so that the next collection
                            // layer does not change the one already in the list. With three
                            // collection layers, three distinct records are added and the fourth
                            // object is dropped.
                            opLayerRelationship = CreateDefaultOperationalLayerEntityDependency(operationalLayer);
                        }
                        continue;
                    }

                    // A typed feature collection with no inline collection gives one Reference to
                    // its item. With an inline collection it gives one Reference per collection
                    // layer, titled by that layer's Title rather than its definition name. Both
                    // cases point at the operational layer's ItemId.
                    if (operationalLayer.Type != null && operationalLayer.Type.Equals("Feature Collection"))
                    {
                        if (operationalLayer.FeatureCollection == null)
                        {
                            opLayerRelationship.Type = PortalGeniusEntityRelationshipType.Reference;
                            opLayerRelationship.ToEntityId = operationalLayer.ItemId;
                            opLayerRelationship.Title = operationalLayer.Title;
                            entityDependencies.Add(opLayerRelationship);
                        }
                        else
                        {
                            foreach (FeatureCollectionLayer collectionLayer in operationalLayer.FeatureCollection.Layers)
                            {
                                opLayerRelationship.Type = PortalGeniusEntityRelationshipType.Reference;
                                opLayerRelationship.ToEntityId = operationalLayer.ItemId;
                                opLayerRelationship.Title = collectionLayer.Title;
                                entityDependencies.Add(opLayerRelationship);
                                opLayerRelationship = CreateDefaultOperationalLayerEntityDependency(operationalLayer);
                            }
                        }
                        continue;
                    }
               
                    // A group gives one GroupLayer record carrying only its title, plus one
                    // Reference per direct child. Children that are groups themselves are not
                    // expanded further.
                    if (operationalLayer.IsGroupLayer)
                    {
                        entityDependencies.Add(CreateDefaultGroupLayerEntityDependency(operationalLayer));
                        foreach (OperationalLayer groupLayer in operationalLayer.Layers)
                        {
                            DatabaseEntityRelationship opLayerRelationshipGroup = CreateDefaultOperationalLayerEntityDependency(groupLayer);
                            opLayerRelationshipGroup.Type = PortalGeniusEntityRelationshipType.Reference;
                            entityDependencies.Add(opLayerRelationshipGroup);
                        }
                        continue;
                    }
                
                    if (operationalLayer.IsFeatureLayer || operationalLayer.IsSceneLayer)
                    {
                        opLayerRelationship.Title = operationalLayer.Title;
                    }
                    // Every other layer becomes a Reference that keeps the default item id, url
                    // and title.
                    opLayerRelationship.Type = PortalGeniusEntityRelationshipType.Reference;
                    entityDependencies.Add(opLayerRelationship);
                }
            }
           

            /* BASE MAP */
            BaseMapDependencyRetriever basemapService = new();
            // A missing basemap or a missing basemap layer list skips this step without error.
            if (webSceneData.BaseMap?.BaseMapLayers != null)
            {
                foreach (var baseMapLayer in webSceneData.BaseMap.BaseMapLayers)
                {
                    // Sets the parent id on the deserialized layer object itself before it is
                    // passed on.
                    baseMapLayer.ParentEntityId = webScene.EntityId;
                    DatabaseEntityRelationship? dependency = basemapService.CreateDependencyForBasemapLayer(baseMapLayer, false);

                    // Layers for which the retriever returns null are dropped.
                    if (dependency != null)
                    {
                        entityDependencies.Add(dependency);
                    }
                }
            }

            /* BASEMAP GROUND */
            var sceneGroundLayers = CreateDependenciesFromLayers(webScene.EntityId, webSceneData.Ground?.Layers, PortalGeniusEntityRelationshipType.Ground);
                      
            /* BASEMAP ELEVATION */
            var elevationLayers =
                CreateDependenciesFromLayers(webScene.EntityId, webSceneData.BaseMap?.ElevationLayers, PortalGeniusEntityRelationshipType.Elevation);




            // Records end up ordered as operational layers, then basemap layers, then ground
            // layers, then elevation layers.
            entityDependencies.AddRange(sceneGroundLayers);
            entityDependencies.AddRange(elevationLayers);



            // Applies to every record, including group layer records, which have no target id.
            entityDependencies.ForEach(x =>
            {
                x.FromEntityId = webScene.EntityId;
            });
            entityDependencies.ForEach(x =>
            {
                // RelationshipType is set to Reference for all records; the per-record Type set
                // above is a separate field and is left unchanged.
                x.RelationshipType =  PortalGeniusRelationshipType.Reference;
            });

            return entityDependencies;
        }
        
        /// <summary>
        /// Shared by the ground and elevation steps. A null list gives an empty result. Each layer
        /// is stamped with the scene id and passed, with the given type, to
        /// CreateDependencyForElevationLayer, and null results are skipped.
        /// </summary>
        private IEnumerable<DatabaseEntityRelationship> CreateDependenciesFromLayers(
            string websceneId, 
            IEnumerable<ElevationLayer>? sceneBaseLayers, 
            PortalGeniusEntityRelationshipType dependencyType)
        {
            List<DatabaseEntityRelationship> entityDependencies = new();
            BaseMapDependencyRetriever basemapService = new();

            if (sceneBaseLayers == null)
            {
                return entityDependencies;
            }
                        
            foreach (ElevationLayer sceneLayer in sceneBaseLayers)
            {
                sceneLayer.ParentEntityId = websceneId;
                DatabaseEntityRelationship? dependency = basemapService.CreateDependencyForElevationLayer(sceneLayer, dependencyType);

                if (dependency != null)
                {
                    entityDependencies.Add(dependency);
                }
            }

            return entityDependencies;
        }

        /// <summary>
        /// Base record for one operational layer. Its Type stays unset until the caller chooses
        /// one.
        /// </summary>
        private DatabaseEntityRelationship CreateDefaultOperationalLayerEntityDependency(OperationalLayer operationalLayer)
        {
            return new DatabaseEntityRelationship()
                   {
                       ToEntityId = operationalLayer.ItemId, Url = operationalLayer.Url, Title = operationalLayer.Title
                   };
        }


        /// <summary>
        /// Group record with no ToEntityId or Url, so it identifies the group only by its title.
        /// </summary>
        private DatabaseEntityRelationship CreateDefaultGroupLayerEntityDependency(OperationalLayer operationalLayer)
        {
            return new DatabaseEntityRelationship()
                   {
                       Title = operationalLayer.Title, Type = PortalGeniusEntityRelationshipType.GroupLayer
                   };
        }
    }
}
