/*
 * Maps a portal item type to the relationship types that are queried for it, and tells which item
 * types act as the center of a collection of related items.
 */
using System.Collections.Generic;
using Esri.ArcGISRuntime.Portal;
using gardaNix.PortalGenius.ArcGIS.Domain;

namespace gardaNix.PortalGenius.ArcGIS;

internal class ArcGISRelationshipHelper
{
    //https://developers.arcgis.com/rest/users-groups-and-items/relationship-types.htm
    internal static  List<ArcGISRelationshipType> CreateRelationshipTypesParameter(PortalItemType itemType)
    {
        // Each supported type gets a fixed list: WebMappingApplication gets WMA2Code and
        // Map2Service, MobileApplication only WMA2Code, and WebMap adds Service2Service and
        // Service2Layer to Map2Service.
        var relationshipTypes = new List<ArcGISRelationshipType>();

        // A WebMap and a FeatureCollection both follow Map2Service.
        switch (itemType)
        {
            case PortalItemType.WebMappingApplication:
                relationshipTypes.Add(ArcGISRelationshipType.WMA2Code);
                relationshipTypes.Add(ArcGISRelationshipType.Map2Service);
                break;

            case PortalItemType.MobileApplication:
                relationshipTypes.Add(ArcGISRelationshipType.WMA2Code);
                break;

            case PortalItemType.WebMap:
                relationshipTypes.Add(ArcGISRelationshipType.Map2Service);
                relationshipTypes.Add(ArcGISRelationshipType.Service2Service);
                relationshipTypes.Add(ArcGISRelationshipType.Service2Layer);
                break;

            case PortalItemType.FeatureCollection:
                relationshipTypes.Add(ArcGISRelationshipType.Map2Service);
                break;

            default:
                // An unsupported type yields null rather than an empty list, so callers must check
                // for null before iterating or building a query from the result.
                return null;
        }


        return relationshipTypes;
    }

    /// <summary>
    /// WebMap, FeatureCollection and FileGeodatabase are centers; a FileGeodatabase is a center
    /// even though CreateRelationshipTypesParameter returns null for it.
    /// </summary>
    public static bool IsCenterOfItemCollection(PortalItemType itemType)
    {
        switch (itemType)
        {
            case PortalItemType.WebMap:
                return true;

            case PortalItemType.FeatureCollection:
                return true;

            case PortalItemType.FileGeodatabase:
                return true;

            default:
                return false;
        }
    }
}
