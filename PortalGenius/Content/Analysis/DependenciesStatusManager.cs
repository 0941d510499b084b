/*
 * Passing true to Obsolete makes any use of this class a compile error.
 */
namespace gardaNix.PortalGenius.Content.Analysis
{
    [System.Obsolete("19-05-2021 volgens mij is deze niet meer nodig", true)]
    internal class DependenciesStatusManager
    {
        public DependenciesStatusManager()
        {

        }
    }
}
