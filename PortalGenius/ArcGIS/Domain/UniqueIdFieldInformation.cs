namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    /// <summary>
    /// Describes the service's global id field.
    /// </summary>
    public class UniqueIdFieldInformation
    {
        public string Name { get; set; }
        //Name of the globally unique identifier (GlobalID) field if data is versioned. Otherwise, this value is null.

        public bool IsSystemMaintained { get; set; }
        //true indicates that the geodatabase maintains values in the globalIdFieldName field through system triggers and rules. false indicates that the globalID field is either not present, or is not maintained by the system.
    }
}
