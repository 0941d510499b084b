/*
 * Both entry points return without touching the items; the asynchronous one returns an already
 * completed task.
 */
using gardaNix.PortalGenius.Database.Domain;
using gardaNix.PortalGenius.DataServices;
using gardaNix.PortalGenius.Domain;

namespace gardaNix.PortalGenius.Content.Analysis
{
internal class ServiceDefinitionAnalysis : IPortalGeniusAnalysis
    {
        public void ExecuteOnItems(List<DatabaseItem> items)
        {
        }
        public Task ExecuteOnItemsAsync(List<DatabaseItem> items)
        {
            return Task.CompletedTask;
        }
    }
}
