/*
 * Security analysis kept only as a shell and marked obsolete as an error, so references to it fail
 * to compile. The synchronous entry point throws NotSupportedException. The async entry point logs
 * a start and an end message and returns Task.WhenAll over its task list; with no tasks added,
 * that returns an already completed task.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using log4net;
using gardaNix.PortalGenius.Database.Domain;

namespace gardaNix.PortalGenius.Content.Analysis.Security
{
    [Obsolete("24-05-2021 deze analyse is vervallen", true)]
    internal class SecurityAnalysis : IPortalGeniusAnalysis
    {
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public void ExecuteOnItems(List<DatabaseItem> items)
        {
            throw new NotSupportedException();
        }

        public Task ExecuteOnItemsAsync(List<DatabaseItem> items)
        {
            _log.Info("[time] start create security reports for items");
            var tasks = new List<Task>();
                
            _log.Info("[time] end create security reports for items");
            return Task.WhenAll(tasks);
        }
    }
}
