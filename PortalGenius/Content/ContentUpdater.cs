/*
 * Enriches a DatabaseProjectContent in place and returns the same instance. UpdateData first
 * creates dependencies and references, then fills subtitles, URLs and view flags on those
 * relationships from the project's service items. After that it runs the analyses and finally
 * copies service item ids onto single-layer items. The relationship updates only see what
 * SetRelationships has created, so the order of these steps matters. The constructor caches the
 * items of ArcGIS service types in _services, which every relationship lookup uses.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using gardaNix.PortalGenius.Content.Analysis;
using gardaNix.PortalGenius.Content.Analysis.Basemaps;
using gardaNix.PortalGenius.Content.Relationships;
using gardaNix.PortalGenius.Database.Domain;
using gardaNix.PortalGenius.Domain;
using gardaNix.PortalGenius.ArcGIS;
using gardaNix.PortalGenius.ArcGIS.Domain.Extensions;

namespace gardaNix.PortalGenius.Content;

[SuppressMessage("SonarQube", "S3011:Set accessibility appropriately", Justification = "<reflection must be used in order to set backing fields>")]
public class ContentUpdater
{
    #region Interface

    public ContentUpdater(DatabaseProjectContent pgContent, ArcGISPortalSettings settings)
    {
        _content = pgContent;
        _settings = settings;
        // This list is built once at construction, so items added to the content later are never
        // used as relationship targets.
        _services = _content.Items.Where(x => PortalGeniusItem.ArcGISServiceTypes.Contains(x.Type)).ToList();
    }

    /// <summary>
    /// Each step mutates _content; the returned object is the one passed to the constructor.
    /// </summary>
    public async Task<DatabaseProjectContent> UpdateData()
    {
        SetRelationships();
        UpdateRelationshipInformation();
        await ExecuteAnalysis();
        SetServiceItemIdsForSingleLayers();

        return _content;
    }

    #endregion Interface

    #region Private Members

    private readonly ArcGISPortalSettings _settings;
    private readonly DatabaseProjectContent _content;
    private readonly List<DatabaseItem> _services;
    private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    private void SetServiceItemIdsForSingleLayers()
    {
        _log.Info("[time] start ContentUpdater - SetServiceItemIdsForSingleLayers");

        var singleLayerItems = this._content.Items.Where(x => x.IsSingleLayer);
        // An item counts as a service's own item when its EntityId equals its ServiceItemId;
        // single-layer items are matched against these by service URL.
        var serviceItems = this._content.Items.Where(x => x.EntityId != null && x.EntityId.Equals(x.ServiceItemId, StringComparison.Ordinal)).ToList();
        foreach (var singleLayerItem in singleLayerItems)
        {
            // The single layer's URL is reduced to its service URL. If no service item has an
            // equal URL, ServiceItemId is left unchanged.
            var serviceUri = singleLayerItem.ServiceUrl.GetServiceUrlOfSingleLayer();
            var service = serviceItems.FirstOrDefault(x => x.ServiceUrl.IsEqual(serviceUri));
            if (service != null)
            {
                singleLayerItem.ServiceItemId = service.ServiceItemId;
            }
        }
        _log.Info("[time] end ContentUpdater - SetServiceItemIdsForSingleLayers");
    }

    private void UpdateRelationshipInformation()
    {
        _log.Info("[time] start update relationship information");
        // Only items that already have relationships are visited, so this must run after
        // SetRelationships.
        var items = _content.Items.Where(x => x.Relationships.Any());
        foreach (var item in items)
        {
            UpdateSubTitleForRelationship(item);
            UpdateRelationshipInformationForItem(item);
        }
        _log.Info("[time] end update relationship information");
    }

    private void UpdateSubTitleForRelationship(DatabaseItem item)
    {
        // Only references that have both a target id and a URL are kept. Grouping by target id
        // means each target service is looked up once per item.
        var references = item.Relationships
            .Where(x => x.Type == PortalGeniusEntityRelationshipType.Reference && x.ToEntityId != null && x.Url != null)
            .GroupBy(x => x.ToEntityId);

        foreach (var reference in references)
        {
            var toEntityId = reference.Key;
            var toEntity = _services.FirstOrDefault(x => x.EntityId.Equals(toEntityId));
            // Targets that are not among the cached service items keep their existing subtitles.
            if (toEntity != null)
            {
                reference.ForEach(x =>
                {
                    x.SubTitle = toEntity.Title;
                });
            }
        }
    }

    private void UpdateRelationshipInformationForItem(DatabaseItem item)
    {
        // Relationships with a target but no URL are resolved for every item. Those that already
        // have a URL are resolved only for web scenes, and their URL is overwritten with the
        // service URL.
        var fromWebMap = item.Relationships.Where(x => x.ToEntityId != null && x.Url == null);
        var fromWebscene = item.Type == PortalGeniusItemType.WebScene ? item.Relationships.Where(x => x.ToEntityId != null && x.Url != null) : new List<DatabaseEntityRelationship>();
        var dependencies = fromWebMap.Concat(fromWebscene).GroupBy(x => x.ToEntityId);

        foreach (var dependency in dependencies)
        {
            var toEntityId = dependency.Key;
            var toEntity = _services.FirstOrDefault(x => x.EntityId.Equals(toEntityId));
            if (toEntity != null)
            {
                dependency.ForEach(x =>
                {
                    // Both the service URL and its IsView flag are copied onto every relationship
                    // pointing at that service.
                    x.Url = toEntity.ServiceUrl.ToString();
                });
                dependency.ForEach(x =>
                {
                    x.IsView = toEntity.IsView;
                });
            }
        }
    }

    /// <summary>
    /// Returns true only when the item is of an ArcGIS service type and has a non-empty
    /// ServiceItemId equal to its own EntityId. A null or empty ServiceItemId returns false before
    /// the type check.
    /// </summary>
    private Boolean DetermineOriginalItem(DatabaseItem toEntity)
    {
        string serviceItemId = toEntity.ServiceItemId;
        if (string.IsNullOrEmpty(serviceItemId))
        {
            return false;
        }

        return PortalGeniusItem.ArcGISServiceTypes.Contains(toEntity.Type) && serviceItemId.Equals(toEntity.EntityId);
    }

    private void SetRelationships()
    {
        // The dependency passes run in this fixed order, with SetRelationshipsToExistingItems
        // after the type-specific passes. References are set afterwards by a separate manager.
        var refDepManager = new DependencyManager(this._content, this._settings.PortalUri);
        refDepManager.SetRelationsForWebMappingApplications();
        refDepManager.SetRelationsForWebscenes();
        refDepManager.SetRelationsForWebMaps();
        refDepManager.SetRelationsForFeatureServices();
        refDepManager.SetRelationshipsToExistingItems();

        var refMgr = new ReferenceManager(this._content);
        refMgr.SetReferencesForPortalGeniusItem();
        refMgr.SetReferencesForPortalGeniusGroup();
    }

    private async Task ExecuteAnalysis()
    {
        var executor = new AnalysisExecutor(this._content);
        executor.AddAnalysis(new DeprecatedBasemapAnalysis());
        executor.AddAnalysis(new NoOperationalLayersAnalysis());
        executor.AddAnalysis(new ServiceLocationAnalysis(this._content.Servers));
        // Only the availability analysis is registered with async: true; the others are registered
        // without it.
        executor.AddAnalysis(new ServiceAvailabilityAnalysis(this._settings, 1000 * 5), async: true);
        executor.AddAnalysis(new BrokenDependenciesOrReferencesAnalysis(this._content));

        // Awaited so that every analysis has finished before UpdateData moves on to set service
        // item ids.
        await executor.Execute();
    }

    #endregion Private Members
}
