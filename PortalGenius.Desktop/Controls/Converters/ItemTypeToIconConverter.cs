/*
 * Maps a portal item type to the pack URI path of a PNG in the ItemTypeIcons folder of the
 * Controls assembly. The switch picks a lowercase file stem, and many item types share one stem.
 * The stem is then appended to a fixed prefix and followed by the .png extension. Types without a
 * case fall back to the unknown stem, so every value still yields an image path. ConvertBack
 * returns UnsetValue, so the binding only flows from source to target.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using gardaNix.PortalGenius.Domain;

namespace gardaNix.PortalGenius.Desktop.Controls.Converters
{
    internal class ItemTypeToIconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The bound value must be the item type enum; null or another type makes the cast
            // throw before the switch runs.
            PortalGeniusItemType type = (PortalGeniusItemType)value;

            // Every branch, the default included, assigns this stem, which lets the return line
            // use it without an initial value.
            string itemTypeIcon;

            switch (type)
            {
                // All five application kinds share the single application icon.
                case PortalGeniusItemType.MobileApplication:
                case PortalGeniusItemType.WebMappingApplication:
                case PortalGeniusItemType.JavascriptMappingApplication:
                case PortalGeniusItemType.DesktopMappingApplication:
                case PortalGeniusItemType.DesktopViewerApplication:
                    itemTypeIcon = "application";
                    break;
                case PortalGeniusItemType.UrbanModel:
                    itemTypeIcon = "urbanmodel";
                    break;
                // Maps, web maps, map images and map templates all show the map icon.
                case PortalGeniusItemType.Map:
                case PortalGeniusItemType.WebMap:
                case PortalGeniusItemType.MapImage:
                case PortalGeniusItemType.MapTemplate:
                    itemTypeIcon = "map";
                    break;
                case PortalGeniusItemType.WMS:
                    itemTypeIcon = "wms";
                    break;
                case PortalGeniusItemType.DataStore:
                    itemTypeIcon = "datastore";
                    break;
                // Imagery layers and tiled imagery layers keep separate stems even though their
                // names are close.
                case PortalGeniusItemType.ImageryLayer:
                    itemTypeIcon = "imagerylayer";
                    break;
                case PortalGeniusItemType.TiledImageryLayer:
                    itemTypeIcon = "tiledimagerylayer";
                    break;
                // Vector tile services use the tile layer icon.
                case PortalGeniusItemType.VectorTileService:
                    itemTypeIcon = "tilelayer";
                    break;
                case PortalGeniusItemType.ProjectTemplate:
                    itemTypeIcon = "projecttemplate";
                    break;
                // Story map themes and story maps further down use different stems.
                case PortalGeniusItemType.StoryMapTheme:
                    itemTypeIcon = "storymaptheme";
                    break;
                case PortalGeniusItemType.Solution:
                    itemTypeIcon = "solution";
                    break;
                case PortalGeniusItemType.InsightsWorkbook:
                    itemTypeIcon = "insightsworkbook";
                    break;
                case PortalGeniusItemType.HubPage:
                    itemTypeIcon = "hubpage";
                    break;
                // Feature collections and their templates use the feature service icon.
                case PortalGeniusItemType.FeatureService:
                case PortalGeniusItemType.FeatureCollection:
                case PortalGeniusItemType.FeatureCollectionTemplate:
                    itemTypeIcon = "featureservice";
                    break;
                // AppBundler items use the administrativereport stem rather than a stem named
                // after the type.
                case PortalGeniusItemType.AppBundler:
                    itemTypeIcon = "administrativereport";
                    break;
                case PortalGeniusItemType.Notebook:
                    itemTypeIcon = "notebook";
                    break;
                case PortalGeniusItemType.WebExperience:
                    itemTypeIcon = "webexperience";
                    break;
                case PortalGeniusItemType.GeocodingService:
                    itemTypeIcon = "geocodingservice";
                    break;
                case PortalGeniusItemType.NativeApplication:
                    itemTypeIcon = "nativeapplication";
                    break;
                case PortalGeniusItemType.Dashboard:
                    itemTypeIcon = "dashboard";
                    break;
                case PortalGeniusItemType.HubInitiative:
                    itemTypeIcon = "hubinitiative";
                    break;
                case PortalGeniusItemType.ImageCollection:
                    itemTypeIcon = "imagecollection";
                    break;
                case PortalGeniusItemType.VectorTilePackage:
                    itemTypeIcon = "vectortilepackage";
                    break;
                // Layer files, add-in packages, scene documents and network analyst layers fall
                // into one layer icon.
                case PortalGeniusItemType.LayerFile:
                case PortalGeniusItemType.AddInPackage:
                case PortalGeniusItemType.SceneDocument:
                case PortalGeniusItemType.NetworkAnalystLayer:
                    itemTypeIcon = "layer";
                    break;
                case PortalGeniusItemType.MapPackage:
                    itemTypeIcon = "mappackage";
                    break;
                case PortalGeniusItemType.MapService:
                    itemTypeIcon = "mapservice";
                    break;
                case PortalGeniusItemType.WebScene:
                    itemTypeIcon = "webscene";
                    break;
                // Building scene layers share the scene layer icon, while scene packages below
                // keep their own stem.
                case PortalGeniusItemType.BuildingSceneLayer:
                case PortalGeniusItemType.SceneLayer:
                    itemTypeIcon = "scenelayer";
                    break;
                case PortalGeniusItemType.ScenePackage:
                    itemTypeIcon = "scenepackage";
                    break;
                case PortalGeniusItemType.HubSiteApplication:
                    itemTypeIcon = "hubsiteapplication";
                    break;
                case PortalGeniusItemType.StoryMap:
                    itemTypeIcon = "storymap";
                    break;
                case PortalGeniusItemType.QuickCaptureProject:
                    itemTypeIcon = "quickcaptureproject";
                    break;
                // This is the largest group: nineteen file and document types, from CAD drawings
                // to SQLite geodatabases, all map to the generic data icon.
                case PortalGeniusItemType.CADDrawing:
                case PortalGeniusItemType.CSV:
                case PortalGeniusItemType.CsvCollection:
                case PortalGeniusItemType.CodeAttachment:
                case PortalGeniusItemType.CodeSample:
                case PortalGeniusItemType.DocumentLink:
                case PortalGeniusItemType.File:
                case PortalGeniusItemType.FileGeodatabase:
                case PortalGeniusItemType.GeoJson:
                case PortalGeniusItemType.Image:
                case PortalGeniusItemType.KMLCollection:
                case PortalGeniusItemType.MicrosoftExcel:
                case PortalGeniusItemType.MicrosoftPowerpoint:
                case PortalGeniusItemType.MicrosoftWord:
                case PortalGeniusItemType.PDF:
                case PortalGeniusItemType.ServiceDefinition:
                case PortalGeniusItemType.ShapeFile:
                case PortalGeniusItemType.VisioDocument:
                case PortalGeniusItemType.SQLiteGeodatabase:
                    itemTypeIcon = "data";
                    break;
                // GeoPackage and TilePackage keep their own stems instead of joining the data
                // group above.
                case PortalGeniusItemType.GeoPackage:
                    itemTypeIcon = "geopackage";
                    break;
                case PortalGeniusItemType.TilePackage:
                    itemTypeIcon = "tilepackage";
                    break;
                case PortalGeniusItemType.APIKey:
                    itemTypeIcon = "apikey";
                    break;
                // Any value without a case lands here, including numbers cast into the enum that
                // match no member.
                default:
                    itemTypeIcon = "unknown";
                    break;
            }

            // For example WebMap gives
            // "/gardaNix.PortalGenius.Desktop.Controls;component/ItemTypeIcons/map.png". The path
            // only names a file, so a case with a new stem also needs a PNG of that name in the
            // ItemTypeIcons folder.
            return "/gardaNix.PortalGenius.Desktop.Controls;component/ItemTypeIcons/" + itemTypeIcon + ".png";
        }
        /// <summary>
        /// An update from target to source yields UnsetValue, meaning the converter produced no
        /// item type.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }
    }
}
