namespace gardaNix.PortalGenius.Domain
{
    /// <summary>
    /// Type van authenticatie die verwacht wordt voor een bepaalde omgeving, bijv
    /// BasicAuthentication of OAuth2
    /// </summary>
    public enum AuthenticationMethod
    {
        /// <summary>
        /// Unknown is the default value.
        /// </summary>
        Unknown, OAuth2, BasicAuthentication
    }
}
