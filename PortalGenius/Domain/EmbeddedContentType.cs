/*
 * Embedded content kinds; only FeatureCollection besides the zero Unknown.
 */
namespace gardaNix.PortalGenius.Domain
{
    public enum EmbeddedContentType
    {
        Unknown = 0,
        FeatureCollection
    }
}
