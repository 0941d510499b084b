namespace gardaNix.PortalGenius.Domain
{
    /// <summary>
    /// Relation between Item and related Item, ServiceDefinition or Service
    /// </summary>
    public enum PortalGeniusRelationshipType
    {
        /// <summary>
        /// Unknown is zero, so an unset value reads as Unknown.
        /// </summary>
        Unknown = 0,
        Dependency,
        Reference,
        Composite,
        ServiceReference
    }
}
