namespace gardaNix.PortalGenius.Domain
{
    public enum PortalGeniusAccessType
    {
        /// <summary>
        /// De Unknown optie mag in een database wel worden toegewezen, maar verder gespeeld geen rol
        /// </summary>
        Unknown = -1,
        /// <summary>
        /// Unknown is -1, so a default zero value reads as Organization, not Unknown.
        /// </summary>
        Organization,
        Private,
        Public,
        Shared,
        Administrators
    }
}
