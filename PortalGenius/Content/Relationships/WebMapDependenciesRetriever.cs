/*
 * Builds the Dependency links of a web map item from its JSON Data, parsed into a WebMap model
 * through ConvertJson. Operational layers are handled one at a time by type. Basemap layers are
 * handed to a BaseMapDependencyRetriever, and tables become Service links. All of these go into
 * one returned list. GetLayerOrTableId reads a layer id from a link's Url. Missing or unparsable
 * data, and a missing basemap, add warnings to the item.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using gardaNix.PortalGenius.ArcGIS.Domain;
using gardaNix.PortalGenius.ArcGIS.Domain.Extensions;
using gardaNix.PortalGenius.Database.Domain;
using gardaNix.PortalGenius.DataServices;
using gardaNix.PortalGenius.Domain;
using log4net;

namespace gardaNix.PortalGenius.Content.Relationships
{
    internal class WebMapDependenciesRetriever:DependenciesRetrieverBase
    {
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Reads a web map definition and returns links for its operational layers, basemap
        /// layers and tables. FromEntityId and RelationshipType are stamped on every link at the
        /// end.
        /// </summary>
        public List<DatabaseEntityRelationship> RetrieveDependenciesForWebMap(DatabaseItem webMap)
        {
            var dependencies = new List<DatabaseEntityRelationship>();

            // Unlike the Web AppBuilder retriever, empty Data here adds a warning to the item
            // before returning the empty list.
            if (string.IsNullOrEmpty(webMap.Data))
            {
                webMap.Warnings.Add(new DatabaseEntityWarning {Message = "webmap has no definition"});
                log.Warn(webMap.EntityId + " heeft geen operational layers, uitzoeken wat voor webmap dit is");
                return dependencies;
            }

            var webMapModel = ConvertJson<WebMap>(webMap);
            if (webMapModel == null)
            {
                webMap.Warnings.Add(new DatabaseEntityWarning {Message = "json definition can't be converted to WebMap"});
                log.Error("webmap data is null");
                return dependencies;
            }
                
                    
            // operational layers
            if (webMapModel.OperationalLayers != null && webMapModel.OperationalLayers.Count > 0)
            {
                foreach (var operationalLayer in webMapModel.OperationalLayers)
                {
                    // The default link carries the layer's ItemId, Url and Title; each branch
                    // below either adjusts it or builds its own links instead.
                    var relationship = CreateDefaultOperationalLayerEntityDependency(operationalLayer);
                    
                    // An untyped layer that holds a feature collection yields one Embedded link
                    // per embedded layer. A fresh relationship is made after each Add so that each
                    // list entry is a separate object.
                    if (operationalLayer.Type == null && operationalLayer.FeatureCollection != null)
                    {
                        foreach (var featureCollectionLayer in operationalLayer.FeatureCollection.Layers)
                        {
                            relationship.Type = PortalGeniusEntityRelationshipType.Embedded;
                            // Each embedded link is titled with its layer definition name and
                            // keeps the outer layer's ItemId and Url from the default.
                            relationship.Title = featureCollectionLayer.LayerDefinition.Name;

                            dependencies.Add(relationship);
                            relationship = CreateDefaultOperationalLayerEntityDependency(operationalLayer);
                        }
                        // No link is made for the outer layer itself.
                        continue;
                    }
                    else if (operationalLayer.Type != null && operationalLayer.Type.Equals("Feature Collection"))
                    {
                        // Without embedded data, a Feature Collection layer gives one Service link
                        // to its ItemId. With embedded data it gives one link per embedded layer,
                        // each titled with that layer's Title and all pointing at the same ItemId.
                        if (operationalLayer.FeatureCollection == null)
                        {
                            relationship.FromEntityId = webMap.EntityId;
                            relationship.Type = PortalGeniusEntityRelationshipType.Service;
                            relationship.ToEntityId = operationalLayer.ItemId;
                            relationship.Title = operationalLayer.Title;
                            dependencies.Add(relationship);
                            
                        }
                        else
                        {
                            foreach (var featureCollectionLayer in operationalLayer.FeatureCollection.Layers)
                            {
                                relationship.FromEntityId = webMap.EntityId;
                                relationship.Type = PortalGeniusEntityRelationshipType.Service;
                                relationship.ToEntityId = operationalLayer.ItemId;
                                relationship.Title = featureCollectionLayer.Title;
                                dependencies.Add(relationship);
                                relationship = CreateDefaultOperationalLayerEntityDependency(operationalLayer);
                            }
                            
                        }
                        continue;
                    }
                    else if (operationalLayer.Type != null && operationalLayer.Type.Equals("WMS"))
                    {
                        // Each WMS sublayer becomes a Url link with the layer's shared Url and no
                        // ToEntityId, so ReferenceManager never follows it.
                        foreach (var layer in operationalLayer.Layers)
                        {
                            var entityDependency = new DatabaseEntityRelationship
                            {
                                Title = layer.Title,
                                Url = operationalLayer.Url,
                                Type = PortalGeniusEntityRelationshipType.Url,
                                RelationshipType = PortalGeniusRelationshipType.Dependency,
                                
                            };
                            dependencies.Add(entityDependency);
                        }
                        continue;
                    }
                    else if (operationalLayer.Type != null && operationalLayer.Type.Equals("WFS"))
                    {
                        // A WFS layer gives a single Url link for the whole layer, titled with the
                        // layer title.
                        var entityDependency = new DatabaseEntityRelationship
                        {
                            Title = operationalLayer.Title,
                            Url = operationalLayer.Url,
                            Type = PortalGeniusEntityRelationshipType.Url,
                            RelationshipType = PortalGeniusRelationshipType.Dependency,
                            
                        };
                        dependencies.Add(entityDependency);
                        continue;
                    }

                    // Other layers, including untyped ones with no feature collection, fall
                    // through to one Service link. A feature layer also gets a LayerId parsed from
                    // its Url; for the rest LayerId is not set here.
                    if (operationalLayer.IsFeatureLayer)
                    {
                        relationship.Title = operationalLayer.Title;
                        relationship.LayerId = GetLayerOrTableId(relationship);
                    }

                    relationship.Type = PortalGeniusEntityRelationshipType.Service;

                    dependencies.Add(relationship);
                    
                }
            }

            #region basemap

            var baseMapDependencyRetriever = new BaseMapDependencyRetriever();

            // A missing basemap gives a warning and no basemap links; tables are still read.
            if (webMapModel.BaseMap == null)
            {

                webMap.Warnings.Add( new DatabaseEntityWarning {Message = "something wrong with the webmap definition, no basemaps configured"});

            }
            // The fallback empty list makes the loop run zero times when BaseMap is null. Each
            // layer gets the web map as ParentEntityId before CreateDependencyForBasemapLayer is
            // called, and a null result adds no link.
            foreach (var baseMapLayer in webMapModel.BaseMap?.BaseMapLayers ?? new List<BaseMapLayer>())
            {
                baseMapLayer.ParentEntityId = webMap.EntityId;
                var dependency = baseMapDependencyRetriever.CreateDependencyForBasemapLayer(baseMapLayer, true);
                if (dependency != null)
                    dependencies.Add(dependency);
            }

            #endregion

            #region webmaptables

            // Tables are added after the basemap links, each as a Service link To its ItemId with
            // a LayerId read from its Url.
            if (webMapModel.Tables != null && webMapModel.Tables.Count > 0)
            {
                foreach (var table in webMapModel.Tables)
                {
                    var entityRelationship = new DatabaseEntityRelationship
                    {
                        
                        ToEntityId = table.ItemId,
                        Url = table.Url,
                        Title = table.Title,
                        Type = PortalGeniusEntityRelationshipType.Service,
                        

                    };
                    entityRelationship.LayerId = GetLayerOrTableId(entityRelationship);
                    dependencies.Add(entityRelationship );
                    
                }
            }
            #endregion

            // The stamping also covers WMS, WFS and table links, which are built without these
            // fields, and overwrites whatever the basemap retriever set.
            dependencies.ForEach(x=> x.FromEntityId=webMap.EntityId);
            dependencies.ForEach(x=> x.RelationshipType=PortalGeniusRelationshipType.Dependency);

            return dependencies;

        }

        /// <summary>
        /// Copies only ItemId, Url and Title; Type, FromEntityId and RelationshipType are left to
        /// the caller and the final pass.
        /// </summary>
        private static DatabaseEntityRelationship CreateDefaultOperationalLayerEntityDependency(OperationalLayer operationalLayer)
        {
            return new DatabaseEntityRelationship
            {
                ToEntityId = operationalLayer.ItemId,
                Url = operationalLayer.Url,
                Title = operationalLayer.Title
            };
        }
        /// <summary>
        /// Returns GetSingleLayerId of the Url when it parses as a Uri that IsSingleLayer accepts.
        /// An empty Url, a Url that fails to parse, or one that is not a single layer gives -1.
        /// </summary>
        private int GetLayerOrTableId(DatabaseEntityRelationship item)
        {
            if (!string.IsNullOrEmpty(item.Url))
            {
                Uri serviceUrl;
                try
                {
                    serviceUrl = new Uri(item.Url);
                }
                catch (Exception e)
                {
                    // The Uri constructor throws on a malformed or relative string; the error is
                    // logged and -1 returned, so one bad Url does not stop the web map from being
                    // processed.
                    log.Error(item.Url +" - " + e.Message);
                    return -1;
                }

                if (serviceUrl.IsSingleLayer())
                {
                    return serviceUrl.GetSingleLayerId();
                }

            }

            return -1;

        }

    }
}
