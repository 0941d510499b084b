/*
 * Declares the contract for fetching JSON text from a service by URL.
 */
namespace gardaNix
{
    public interface IAdministrationPortal
    {
        string GetJsonData(string url);
    }
}
