/*
 * Contract for an analysis pass over a list of database items, run synchronously or as a task.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using gardaNix.PortalGenius.Database.Domain;

namespace gardaNix.PortalGenius.Content.Analysis
{
    internal interface IPortalGeniusAnalysis
    {
        void ExecuteOnItems(List<DatabaseItem> items);
        Task ExecuteOnItemsAsync(List<DatabaseItem> items);
    }
}
