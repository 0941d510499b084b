/*
 * Fills in the group-specific fields of a database group during the base Convert.
 */
using gardaNix.PortalGenius.ArcGIS.Domain;
using gardaNix.PortalGenius.Database.Domain;
using gardaNix.PortalGenius.Domain;

namespace gardaNix.PortalGenius.ArcGIS.Conversion
{
    internal class GroupConverter : ConverterBase<ArcGISGroup, DatabaseGroup>
    {
        protected override void ConvertSpecificPropertiesOfEntity(ArcGISGroup arcGISEntity, DatabaseGroup dbEntity)
        {
            dbEntity.Title = arcGISEntity.Title;
            dbEntity.IsFeatured = arcGISEntity.IsFav;
            // Access crosses between the two enums as an integer, so the mapping relies on both
            // enums using the same numeric values.
            dbEntity.Access = EnumHelper.ParseIntToEnumValue<PortalGeniusAccessType>((int) arcGISEntity.Access);
            dbEntity.Tags = arcGISEntity.Tags;
        }
    }
}
