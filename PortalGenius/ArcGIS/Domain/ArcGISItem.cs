/*
 * Models a portal item bound from JSON and turns its type text into a PortalItemType. The JSON
 * "type" field goes through the TypeString setter, which stores the raw text and at once
 * recomputes Type through SetItemType, so Type is never read from JSON itself. SetItemType first
 * tries the enum with spaces removed, then a table of known spellings. If neither matches, it logs
 * a warning, records the text in OriginalTypeString and falls back to Unknown.
 * ServicesWithLayersTypes lists the item types whose services carry layers.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Esri.ArcGISRuntime.Portal;
using log4net;
using Newtonsoft.Json;

namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    internal class ArcGISItem : ArcGISExtendedEntity
    {
        #region Fields
        /// <summary>
        /// Each instance gets a logger named after the declaring type, used for the type-parsing
        /// warnings.
        /// </summary>
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private string _type;
        #endregion

        #region Constructor
        /// <summary>
        /// Layers, Tables, Relationships and Categories start as empty lists. TypeKeywords and
        /// WebHooks have no default and can stay null.
        /// </summary>
        public ArcGISItem()
        {
            Layers = new List<Layer>();
            Tables = new List<Table>();
            Relationships = new List<ArcGISItemRelationship>();
            Categories = new List<string>();
        }
        #endregion

        #region Properties
        [JsonProperty("type")]
        internal string TypeString
        {
            get => _type;
            // Every assignment re-derives Type, so Type always follows the latest TypeString.
            // Assigning null throws inside SetItemType at the Replace call.
            set
            {
                _type = value;
                Type = SetItemType(value);
            }
        }

        /// <summary>
        /// Set only when the type text falls through to Unknown. A later assignment that parses
        /// does not clear it.
        /// </summary>
        [JsonIgnore]
        public string OriginalTypeString { get; private set; }
        #endregion

        #region Methods
        internal PortalItemType SetItemType(string value)
        {
            // Spaces are stripped only for the enum attempt; for example, "Feature Service" is
            // tried as "FeatureService".
            string itemType = value.Replace(" ", string.Empty);
            bool converted = false;
            PortalItemType itemPortalItemType = PortalItemType.Unknown;
            try
            {
                converted = EnumHelper.TryParseTextToEnumValue(itemType, out itemPortalItemType);
            }
            catch (EnumHelperException e)
            {
                // Only EnumHelperException is logged here and treated as not converted. Any other
                // exception propagates to the caller.
                _log.Warn(e.Message);
            }

            if (converted)
                return itemPortalItemType;


            // The lookup uses the untouched value, spaces included, so each spelling needs its own
            // key. For example, "CSV Collection" and "CSVCollection" both map to CSV.
            Dictionary<string, PortalItemType> itemTypesDictionary = new Dictionary<string, PortalItemType>
            {
                {"Shapefile", PortalItemType.ShapeFile},
                {"ShapeFile", PortalItemType.ShapeFile},
                {"CSV Collection", PortalItemType.CSV},
                {"CSVCollection", PortalItemType.CSV},
                {"Web Experience", PortalItemType.WebExperience},
                {"App Builder Extension", PortalItemType.AppBuilderExtension},
                {"Site Application", PortalItemType.HubSiteApplication}
            };

            if (itemTypesDictionary.ContainsKey(value))
            {
                return itemTypesDictionary[value];
            }

            // Id and Title hold whatever was set before TypeString. During deserialization, that
            // depends on the order of fields in the JSON.
            _log.Warn($"portal item '{Id}', title: {Title}, type: '{value}' could not be parsed, items with this type will be set to type 'Unknown'");
            OriginalTypeString = value;
            return PortalItemType.Unknown;
        }
        #endregion

        #region Properties
        [JsonProperty]
        internal long Size { get; set; }
        [JsonProperty]
        internal IEnumerable<string> TypeKeywords { get; set; }
        [JsonProperty]
        internal string SpatialReference { get; set; }
        [JsonProperty]
        internal Uri Url { get; set; }
        /// <summary>
        /// The JSON field name is given explicitly because it differs from the property name.
        /// </summary>
        [JsonProperty("IsOrgItem")]
        internal bool IsOrganisationItem { get; set; }
        [JsonProperty]
        internal string LicenseInfo { get; set; }
        [JsonProperty]
        internal string GUID { get; set; }
        [JsonProperty]
        internal string OwnerFolder { get; set; }
        [JsonProperty]
        internal bool Protected { get; set; }
        [JsonProperty]
        internal int NumComments { get; set; }
        [JsonProperty]
        internal int NumRatings { get; set; }
        [JsonProperty]
        internal long NumViews { get; set; }
        [JsonProperty]
        internal double AvgRating { get; set; }
        [JsonProperty]
        internal int ScoreCompleteness { get; set; }
        [JsonProperty]
        internal string LargeThumbnail { get; set; }
        [JsonProperty]
        internal string Banner { get; set; }
        [JsonProperty]
        internal IEnumerable<string> Categories { get; set; }
        [JsonProperty]
        internal string Name { get; set; }
        [JsonProperty]
        internal string Data { get; set; }
        /// <summary>
        /// Not bound from JSON. It is filled through the TypeString setter or by direct assignment.
        /// </summary>
        [JsonIgnore]
        internal PortalItemType Type { get; set; }
        [JsonProperty]
        internal IEnumerable<ArcGISItemRelationship> Relationships { get; set; }
        [JsonProperty]
        internal List<Layer> Layers { get; set; }
        [JsonProperty]
        internal List<Table> Tables { get; set; }
        [JsonProperty]
        internal bool IsView { get; set; }
        /// <summary>
        /// These public properties carry no [JsonProperty]. Newtonsoft still binds them by default
        /// because they are public, whereas the internal properties above need the attribute.
        /// </summary>
        public DateTime LastCached { get; set; }
        public bool HasVersionedData { get; set; }
        public string Capabilities { get; set; }
        public bool SyncEnabled { get; set; }
        public bool AllowOthersToQuery { get; set; }
        public bool AllowOthersToUpdate { get; set; }
        public bool AllowOthersToDelete { get; set; }
        public bool AllowAnonymousToQuery { get; set; }
        public bool AllowAnonymousToUpdate { get; set; }
        public bool AllowAnonymousToDelete { get; set; }
        public bool EnableEditorTracking { get; set; }
        public bool EnableOwnershipAccessControl { get; set; }
        public DateTime LastSyncDate { get; set; }
        public bool AllowGeometryUpdates { get; set; }
        public List<WebHook> WebHooks { get; set; }
        public bool IsTiled { get; set; }
        public string ServiceItemId { get; set; }
        public int MaxRecordCount { get; set; }

        /// <summary>
        /// Item types whose services carry layers.
        /// </summary>
        public static IEnumerable<PortalItemType>
            ServicesWithLayersTypes = new List<PortalItemType>()
            {
                PortalItemType.SceneService,
                PortalItemType.FeatureService,
                PortalItemType.MapService,
                PortalItemType.FeatureCollection
            };
        #endregion
    }
}
