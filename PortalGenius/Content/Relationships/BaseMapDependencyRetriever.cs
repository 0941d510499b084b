/*
 * Builds DatabaseEntityRelationship records for the elevation and basemap layers of maps and
 * scenes. When a layer URL, lowercased, is in the KnownServicesList, the relationship takes its
 * title from that list. Unknown URLs are logged and keep the layer's own title and the lowercased
 * URL. Layers without any URL fall back to a placeholder: "unknown elevation layer" for elevation,
 * and for basemaps a choice by layer type (web scene) or basemap type (web map). Null input
 * returns null.
 */
using log4net;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using gardaNix.PortalGenius.ArcGIS.Domain;
using gardaNix.PortalGenius.Content.Analysis.Basemaps;
using gardaNix.PortalGenius.Database.Domain;
using gardaNix.PortalGenius.Domain;

namespace gardaNix.PortalGenius.Content.Relationships;

[SuppressMessage("SonarQube", "S3011:Set accessibility appropriately", Justification = "<reflection must be used in order to set backing fields>")]
[SuppressMessage("SonarQube", "PR0101:Enable nullable feature in the file.", Justification = "<Pending>")]
internal class BaseMapDependencyRetriever
{
    #region Interface

    public BaseMapDependencyRetriever()
    {
        _knownServices = new KnownServicesList();
    }

    /// <summary>
    /// Every non-null result links the layer's parent entity to the layer's item id. The type
    /// defaults to Elevation unless the caller passes another.
    /// </summary>
    public DatabaseEntityRelationship CreateDependencyForElevationLayer(ElevationLayer elevationLayer, PortalGeniusEntityRelationshipType dependencyType = PortalGeniusEntityRelationshipType.Elevation)
    {
        if (elevationLayer == null)
        {
            return null;
        }

        if (String.IsNullOrEmpty(elevationLayer.Url))
        {
            return new DatabaseEntityRelationship
            {
                Title = $"unknown elevation layer",
                Type = dependencyType,
                ToEntityId = elevationLayer.ItemId,
                FromEntityId = elevationLayer.ParentEntityId
            };
        }

        // The lowercased URL is used for lookup and is stored for unknown services. Known services
        // keep the layer's original casing in Url.
        var knownServiceUrl = elevationLayer.Url.ToLowerInvariant();
        if (!_knownServices.ContainsService(knownServiceUrl))
        {
            _log.Warn("elevation layer url unknown: " + knownServiceUrl);
            _log.Debug(elevationLayer);

            return new DatabaseEntityRelationship
            {
                Url = knownServiceUrl,
                Title = elevationLayer.Title,
                Type = dependencyType,
                FromEntityId = elevationLayer.ParentEntityId,
                ToEntityId = elevationLayer.ItemId
            };
        }

        return new DatabaseEntityRelationship
        {
            Title = _knownServices.GetServiceDescription(knownServiceUrl),
            FromEntityId = elevationLayer.ParentEntityId,
            ToEntityId = elevationLayer.ItemId,
            Url = elevationLayer.Url,
            Type = dependencyType,
        };
    }

    #endregion Interface

    #region Private Members

    /// <summary>
    /// basemapOfWebMap selects which fallback is used when the basemap has no URL. Only the web-map
    /// fallbacks set FromEntityId, and no basemap relationship sets ToEntityId.
    /// </summary>
    public DatabaseEntityRelationship CreateDependencyForBasemapLayer(BaseMapLayer basemap, bool basemapOfWebMap)
    {
        if (basemap == null)
        {
            return null;
        }

        if (String.IsNullOrEmpty(basemap.Url))
        {
            if (basemapOfWebMap)
            {
                return DetermineBasemapOfWebMap(basemap);
            }

            return DetermineBasemapOfWebscene(basemap);
        }

        // The same lookup as for elevation layers: an unknown URL is stored lowercased with the
        // basemap's title, and a known URL keeps its casing and takes the list's description.
        var knownServiceUrl = basemap.Url.ToLowerInvariant();
        if (!_knownServices.ContainsService(knownServiceUrl))
        {
            _log.Warn("basemap url unknown: " + knownServiceUrl);
            _log.Debug(basemap);
            return new DatabaseEntityRelationship
            {
                Url = knownServiceUrl,
                Title = basemap.Title,
                Type = PortalGeniusEntityRelationshipType.Basemap
            };
        }
        else
        {
            return new DatabaseEntityRelationship
            {
                Title = _knownServices.GetServiceDescription(knownServiceUrl),
                Url = basemap.Url,
                Type = PortalGeniusEntityRelationshipType.Basemap
            };
        }
    }

    /// <summary>
    /// Reached only when basemap.Url is null or empty, so the OpenStreetMap case copies that empty
    /// URL. Any layer type other than Unknown or OpenStreetMap yields a relationship with no title
    /// or type set.
    /// </summary>
    private DatabaseEntityRelationship DetermineBasemapOfWebscene(BaseMapLayer basemap)
    {
        switch (basemap.LayerType)
        {
            case BaseMapLayerType.Unknown:
                return new DatabaseEntityRelationship { Title = "unknown basemap", Type = PortalGeniusEntityRelationshipType.Basemap };

            case BaseMapLayerType.OpenStreetMap:
                return new DatabaseEntityRelationship { Title = "OpenStreetMap", Url = basemap.Url, Type = PortalGeniusEntityRelationshipType.Basemap };

            default:
                _log.Warn($"basemap information unknown: {basemap}");

                return new DatabaseEntityRelationship();
        }
    }

    private DatabaseEntityRelationship DetermineBasemapOfWebMap(BaseMapLayer basemap)
    {
        // This changes the caller's basemap. An Unknown type with a VectorTileLayer is treated as
        // an ArcGIS service and falls into the ArcGISService case below.
        if (basemap.Type == BaseMapType.Unknown && basemap.LayerType == BaseMapLayerType.VectorTileLayer)
        {
            basemap.Type = BaseMapType.ArcGISService;
        }

        switch (basemap.Type)
        {
            case BaseMapType.Unknown:
                return new DatabaseEntityRelationship { Title = "unknown basemap", Type = PortalGeniusEntityRelationshipType.Basemap, FromEntityId = basemap.ItemId };

            case BaseMapType.OpenStreetMap:
                return new DatabaseEntityRelationship { Title = "OpenStreetMap", Url = basemap.Url, FromEntityId = basemap.ItemId, Type = PortalGeniusEntityRelationshipType.Basemap };

            case BaseMapType.ArcGISService:
                // Url is empty on this path, so in practice the StyleUrl is stored; this gives
                // vector tile basemaps a URL.
                return new DatabaseEntityRelationship { Title = basemap.Title, FromEntityId = basemap.ItemId, Url = String.IsNullOrEmpty(basemap.Url) ? basemap.StyleUrl : basemap.Url, Type = PortalGeniusEntityRelationshipType.Basemap };

            default:
                _log.Warn($"basemap information unknown: {basemap}");

                // Unhandled basemap types yield a relationship with no title, URL or type, after a
                // warning is logged.
                return new DatabaseEntityRelationship();
        }
    }

    /// <summary>
    /// Static, so all instances share one logger, while each instance builds its own
    /// KnownServicesList in the constructor.
    /// </summary>
    private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    private readonly KnownServicesList _knownServices;
    #endregion Private Members
}
