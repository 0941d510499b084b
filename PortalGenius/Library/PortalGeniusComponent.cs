/*
 * Product components; zero is Unknown, the default for unset values.
 */
namespace gardaNix.PortalGenius.Library
{
    public enum PortalGeniusComponent
    {
        Unknown = 0,
        Desktop = 1
    }
}
