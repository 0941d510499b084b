using System;
using gardaNix.PortalGenius.Database.Domain;

namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    /// <summary>
    /// Field metadata from the service; Convert turns it into the database record.
    /// </summary>
    public class FieldInformation
    {
        //see here: https://resources.arcgis.com/en/help/rest/apiref/index.html?fields.html

        public string Name { get; set; }
        //Field name.

        public string Type { get; set; }
        //The field data type. Values: "esriFieldTypeDate" | "esriFieldTypeDateOnly" | "esriFieldTypeDouble" | "esriFieldTypeGeometry" | "esriFieldTypeGlobalID" | "esriFieldTypeGUID" | "esriFieldTypeInteger" | "esriFieldTypeOID" | "esriFieldTypeSingle" | "esriFieldTypeSmallInteger" | "esriFieldTypeString" | "esriFieldTypeTime" | "esriFieldTypeTimeOnly" | "esriFieldTypeTimestampOffset" | "esriFieldTypeXML"

        public string Alias { get; set; }
        //Alias for this field. This is the name of the column in the attribute table that displays this field's values.

        public string SqlType { get; set; }
        //Optional (introduced at ArcGIS 10.1 Update 1)

        public bool Nullable { get; set; }
        //Indicates whether the field can store null values. If the field cannot store null values and the client application doesn't get a value for the field, the API automatically inserts a default value, as follows: Number fields(Short, Long, Float, Double) are given a value of 0. TEXT fields are given a value of an empty string "" UUID fields are not supported by the ArcGIS REST API. Date fields are given a value of 12/30/1899.

        public bool Editable { get; set; }
        //Indicates whether the value for the field can be edited or updated by the client application.

        public Domain Domain { get; set; }
        //Indicates the domain assigned to this field. Refer to Domain for more information.

        public string DefaultValue { get; set; }
        //Specifies the default value assigned to a field when adding a new feature. Keep in mind that the value of defaultValue should match the respective field types. Fields can also have a domain instead of a default value.

        public int Length { get; set; }

        /// <summary>
        /// Copies matching properties by name. Domain is left out of the copy because the record
        /// stores only the domain's name, which is null when there is no domain.
        /// </summary>
        public DatabaseServiceItemField Convert()
        {
            var x = new DatabaseServiceItemField();
            gardaNix.Extensions.CopyProperties(this, x, false, false, nameof(Domain));
            x.Domain = Domain?.Name;
            return x;
        }
    }
}
