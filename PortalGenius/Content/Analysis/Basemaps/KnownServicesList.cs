/*
 * Holds two fixed, lower-cased URL tables. The first maps known service endpoints to a readable
 * description, stored under both http and https. The second holds deprecated basemap URLs that are
 * matched by prefix. Both tables are filled in the constructor and never change afterwards.
 * Lookups lowercase the incoming URL so case differences do not matter, but the URLs must
 * otherwise match exactly or, for deprecated basemaps, by prefix.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace gardaNix.PortalGenius.Content.Analysis.Basemaps
{
    internal class KnownServicesList
    {
        /// <summary>
        /// Lower-cased https prefixes; a URL counts as deprecated when it starts with any of them.
        /// </summary>
        private readonly List<string> _deprecatedBasemaps = new List<string>();
        /// <summary>
        /// Keys are full lower-cased URLs with scheme; each AddServiceToList call adds two keys.
        /// </summary>
        private readonly Dictionary<string, string> _urlAndDescriptions = new Dictionary<string, string>();

        public KnownServicesList()
        {
            // Entries are given without a scheme; AddServiceToList adds both schemes.
            // Dictionary.Add throws on a duplicate key, so every path here must be unique after
            // lowercasing.
            AddServiceToList("services.arcgisonline.com/arcgis/rest/services/world_topo_map/mapserver", "Esri World Topographic Basemap");
            AddServiceToList("services.arcgisonline.nl/arcgis/rest/services/basiskaarten/topo/mapserver", "Esri Nederland Topo RD basiskaart");
            AddServiceToList("services.arcgisonline.com/arcgis/rest/services/Elevation/World_Hillshade/MapServer", "Esri World Hillshade");
            AddServiceToList("services.arcgisonline.com/ArcGIS/rest/services/World_Imagery/MapServer", "Esri World Imagery");
            AddServiceToList("services.arcgisonline.com/ArcGIS/rest/services/Reference/World_Boundaries_and_Places/MapServer", "Esri World Boundaries And Places");
            AddServiceToList("services.arcgisonline.com/arcgis/rest/services/Canvas/World_Light_Gray_Base/MapServer", "Esri Canvas Base Light Gray");
            AddServiceToList("services.arcgisonline.com/ArcGIS/rest/services/Canvas/World_Light_Gray_Reference/MapServer", "Esri Canvas Reference Light Gray");
            AddServiceToList("services.arcgisonline.com/arcgis/rest/services/Canvas/World_Dark_Gray_Base/MapServer", "Esri Canvas Base Dark Gray");
            AddServiceToList("services.arcgisonline.com/ArcGIS/rest/services/Canvas/World_Dark_Gray_Reference/MapServer", "Esri Canvas Reference Dark Gray");
            AddServiceToList("services.arcgisonline.nl/arcgis/rest/services/Luchtfoto/Luchtfoto/MapServer", "Esri Nederland Luchtfoto Nederland 25 cm");
            AddServiceToList("services.arcgisonline.nl/ArcGIS/rest/services/Basiskaarten/Canvas/MapServer", "Esri Nederland Lichtgrijze Canvas basiskaart");
            AddServiceToList("services.arcgisonline.com/ArcGIS/rest/services/ESRI_Imagery_World_2D/MapServer", "Esri World Topographic Basemap");
            AddServiceToList("elevation3d.arcgis.com/arcgis/rest/services/WorldElevation3D/Terrain3D/ImageServer", "Esri World Elevation & Terrain 3D");
            AddServiceToList("services.arcgisonline.com/arcgis/rest/services/world_street_map/mapserver", "Esri World Street Map");
            AddServiceToList("geocode.arcgis.com/arcgis/rest/services/World/GeocodeServer", "Esri world geocoding service");
            CreateDeprecatedBasemapsList();
        }

        private void CreateDeprecatedBasemapsList()
        {
            _deprecatedBasemaps.Add("https://basemaps.arcgis.com/arcgis/rest/services/World_Basemap/VectorTileServer".ToLowerInvariant());
            _deprecatedBasemaps.Add("https://basemaps.arcgis.com/b2/arcgis/rest/services/World_Basemap/VectorTileServer".ToLowerInvariant());
            _deprecatedBasemaps.Add("https://basemaps.arcgis.com/v1/arcgis/rest/services/World_Basemap/VectorTileServer".ToLowerInvariant());
            _deprecatedBasemaps.Add("https://basemaps.arcgis.com/v1/arcgis/rest/services/World_Basemap_WGS84/VectorTileServer".ToLowerInvariant());
            _deprecatedBasemaps.Add("https://services.arcgisonline.com/ArcGIS/rest/services/ESRI_Imagery_World_2D/MapServer".ToLowerInvariant());
        }

        private void AddServiceToList(string url, string description)
        {
            var httpUrl = "http://" + url.ToLowerInvariant();
            var httpsUrl = "https://" + url.ToLowerInvariant();
            _urlAndDescriptions.Add(httpUrl, description);
            _urlAndDescriptions.Add(httpsUrl, description);
        }

        internal bool ContainsService(string url)
        {
            // The match is exact apart from case, so a trailing slash or a query string makes a
            // known service return false. Null or empty input returns false.
            return string.IsNullOrEmpty(url) ? false : _urlAndDescriptions.ContainsKey(url.ToLowerInvariant());
        }

        internal string GetServiceDescription(string url)
        {
            // The dictionary indexer throws KeyNotFoundException for unknown URLs, so callers
            // should check ContainsService first.
            return _urlAndDescriptions[url.ToLowerInvariant()];
        }

        internal bool ContainsDeprecatedBaseMap(string url)
        {
            return _deprecatedBasemaps.Any(x => url.ToLowerInvariant().StartsWith(x));
        }
    }
}
