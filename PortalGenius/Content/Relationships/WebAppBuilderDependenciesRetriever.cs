/*
 * Builds the Dependency links of a Web AppBuilder application item from its JSON Data, which
 * ConvertJson from the base class turns into a WebMappingApplication model. The geometry service,
 * the map and the widgets are checked in that order, and every link takes the application's
 * EntityId as FromEntityId. The list is returned to the caller. The only change made to the item
 * is a warning when parsing fails.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using gardaNix.PortalGenius.ArcGIS.Domain;
using gardaNix.PortalGenius.Database.Domain;
using gardaNix.PortalGenius.DataServices;
using gardaNix.PortalGenius.Domain;
using log4net;

namespace gardaNix.PortalGenius.Content.Relationships
{

    internal class WebAppBuilderDependenciesRetriever:DependenciesRetrieverBase
    {
        private readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Reads a Web AppBuilder application definition and returns links for its geometry
        /// service, its map and its widgets. An empty definition gives an empty list without a
        /// warning, while a definition that cannot be parsed adds a warning to the item.
        /// </summary>
        public List<DatabaseEntityRelationship> RetrieveDependenciesForWebAppBuilderApplication(DatabaseItem webMappingApplication)
        {
            var dependencies = new List<DatabaseEntityRelationship>();

            if (string.IsNullOrEmpty(webMappingApplication.Data))
                return dependencies;

            var webMappingApplicationModel = ConvertJson<WebMappingApplication>(webMappingApplication);
            if (webMappingApplicationModel == null)
            {
                log.Error("web app data is null");
                webMappingApplication.Warnings.Add(new DatabaseEntityWarning{Message = "json definition can't be converted to WebMappingApplication"});
                return dependencies;
            }

                
                    
            // The geometry service becomes a Url link with no ToEntityId. ReferenceManager follows
            // only links with a ToEntityId, so it never makes a back link for this one.
            if (!string.IsNullOrEmpty(webMappingApplicationModel.GeometryService))
            {
                dependencies.Add(

                new DatabaseEntityRelationship
                {
                    FromEntityId =webMappingApplication.EntityId,
                    Url = webMappingApplicationModel.GeometryService,
                    Type=PortalGeniusEntityRelationshipType.Url,
                    RelationshipType=PortalGeniusRelationshipType.Dependency,
                    Title="geometry service"
                });
                log.DebugFormat("geometry service gevonden {0}", webMappingApplicationModel.GeometryService);
            }

                    
                

        // The map becomes an untitled Service link To Map.ItemId; an application without a map
        // gets no map link.
        if (webMappingApplicationModel.Map != null)
        {

            dependencies.Add(

                new DatabaseEntityRelationship
                {
                    FromEntityId =webMappingApplication.EntityId,
                    ToEntityId=webMappingApplicationModel.Map.ItemId,
                    Type=PortalGeniusEntityRelationshipType.Service,
                    RelationshipType=PortalGeniusRelationshipType.Dependency
                });
            log.Debug( "map gevonden " + webMappingApplicationModel.Map.ItemId);

        }

        // A widget can give two links: a Service link when it has an ItemId and a Widget link when
        // it has a Uri. Example: a widget with ItemId X and a Uri gives one link To X and one
        // Widget link titled with its Name.
        foreach (var widget in webMappingApplicationModel.Widgets)
        {
            if (widget.ItemId != null)
            {
                dependencies.Add(new DatabaseEntityRelationship
                {
                    FromEntityId =webMappingApplication.EntityId,
                    ToEntityId=widget.ItemId,
                    Type=PortalGeniusEntityRelationshipType.Service,
                    Url=widget.ServiceUrl,
                    RelationshipType=PortalGeniusRelationshipType.Dependency
                });
                    
                log.Debug("widget gevonden " + widget.ItemId );
            }

            // The Widget link takes its Url from ServiceUrl, not from Uri; Uri only decides
            // whether the link is made. Having no ToEntityId, this link is never followed by
            // ReferenceManager.
            if (!string.IsNullOrEmpty(widget.Uri))
            {
                dependencies.Add(new DatabaseEntityRelationship
                {
                    FromEntityId = webMappingApplication.EntityId,
                    Url = widget.ServiceUrl,
                    Type = PortalGeniusEntityRelationshipType.Widget,
                    RelationshipType= PortalGeniusRelationshipType.Dependency,
                    Title=widget.Name
                });
                log.Debug( "widget gevonden " + widget.ServiceUrl);
            }

                
        }

        return dependencies;
        }
    }
}
