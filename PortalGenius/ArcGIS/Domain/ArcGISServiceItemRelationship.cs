/*
 * Describes a relationship from a service layer or table to another one by RelatedTableId.
 * Cardinality, role and key field are kept as strings.
 */
namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    internal class ArcGISServiceItemRelationship
    {
        #region Properties
        public int Id { get; set; }
        public string Name { get; set; }
        public int RelatedTableId { get; set; }
        public string Cardinality { get; set; }
        public string Role { get; set; }
        public string KeyField { get; set; }
        public bool Composite { get; set; }
        #endregion
    }
}
