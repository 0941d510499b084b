/*
 * Gives derived retrievers one way to deserialize an item's Data JSON into a type; any failure is
 * logged with the item id, and the method returns default(T), which is null for class types,
 * instead of throwing.
 */
using Newtonsoft.Json;
using gardaNix.PortalGenius.Database.Domain;
using gardaNix.PortalGenius.Domain;

namespace gardaNix.PortalGenius.Content.Relationships
{
    internal abstract class DependenciesRetrieverBase
    {
        private readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        protected T ConvertJson<T>(DatabaseItem item)
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(item.Data);
            }
            catch (System.Exception e)
            {
                log.Error(e);
                log.Error("item data has issues: " + item.EntityId + ", " + e.Message);
            }

            return default(T);
        }
    }
}
