/*
 * Constants naming the application and its version, in identifier and display form.
 */
namespace gardaNix.PortalGenius.Domain
{
    public static class PortalGeniusApplication
    {
        public const string ApplicationVersionIdentifier = "2022_1";

        public const string ApplicationName = "Portal Genius 2022.1";
    }
}
