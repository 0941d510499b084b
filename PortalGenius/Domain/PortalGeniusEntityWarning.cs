/*
 * Holds the text of one warning; entities collect these in Warnings.
 */
namespace gardaNix.PortalGenius.Domain
{
    public class PortalGeniusEntityWarning
    {
        public string Message { get; set; }
    }
}
