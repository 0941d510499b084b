using System.Collections.Generic;
using Esri.ArcGISRuntime.Portal;
using gardaNix.PortalGenius.ArcGIS.Domain;

namespace gardaNix.PortalGenius.ArcGIS;

/// <summary>
/// Maps portal item types to the relationship types to follow for them, and marks which types sit
/// at the centre of a collection of related items.
/// </summary>
internal class ArcGISRelationshipHelper
{
    //https://developers.arcgis.com/rest/users-groups-and-items/relationship-types.htm
    internal static  List<ArcGISRelationshipType> CreateRelationshipTypesParameter(PortalItemType itemType)
    {
        var relationshipTypes = new List<ArcGISRelationshipType>();

        // A WebMap and a FeatureCollection both follow WebMapToFeatureLayerOfHostedService.
        switch (itemType)
        {
            case PortalItemType.WebMappingApplication:
                relationshipTypes.Add(ArcGISRelationshipType.AppToMapWebApp);
                relationshipTypes.Add(ArcGISRelationshipType.MapServiceToAppWebMap);
                break;

            case PortalItemType.MobileApplication:
                relationshipTypes.Add(ArcGISRelationshipType.AppToAppSourceCode);
                break;

            case PortalItemType.WebMap:
                relationshipTypes.Add(ArcGISRelationshipType.WebMapToFeatureLayerOfHostedService);
                relationshipTypes.Add(ArcGISRelationshipType.WebMapToTilesLayerOfHostedService);
                relationshipTypes.Add(ArcGISRelationshipType.LayerFileToOrganizationLayerFile);
                break;

            case PortalItemType.FeatureCollection:
                relationshipTypes.Add(ArcGISRelationshipType.WebMapToFeatureLayerOfHostedService);
                break;

            default:
                return null;
        }


        return relationshipTypes;
    }

    /// <summary>
    /// FileGeodatabase counts as a centre here even though CreateRelationshipTypesParameter gives
    /// it no relationship types and returns null for it.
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
