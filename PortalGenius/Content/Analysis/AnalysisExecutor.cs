/*
 * Holds an ordered list of analyses, each tagged to run synchronously or asynchronously, and runs
 * them one after another over the item list of a single project content.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using log4net;
using gardaNix.PortalGenius.Database.Domain;

namespace gardaNix.PortalGenius.Content.Analysis
{
    internal class AnalysisExecutor
    {
        private DatabaseProjectContent _content;

        private readonly ILog _log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        
        /// <summary>
        /// Pairs each analysis with its async flag; the order of registration is the order of
        /// execution, and the same analysis can be added twice.
        /// </summary>
        readonly List<Tuple<IPortalGeniusAnalysis, bool>> _analyses;

        public AnalysisExecutor(DatabaseProjectContent content)
        {
            _content = content;
            _analyses = new List<Tuple<IPortalGeniusAnalysis, bool>>();
        }

        public async Task Execute()
        {
            foreach (var analysisTuple in _analyses)
            {
                // Async analyses are awaited before the next one starts, so no two analyses touch
                // the items at the same time.
                if (analysisTuple.Item2)
                {
                    await analysisTuple.Item1.ExecuteOnItemsAsync(this._content.Items);
                }
                else
                {
                    analysisTuple.Item1.ExecuteOnItems(this._content.Items);
                }
            }
        }

        /// <summary>
        /// An analysis that throws NotSupportedException from ExecuteOnItemsAsync must be
        /// registered with async left false.
        /// </summary>
        public void AddAnalysis(IPortalGeniusAnalysis analysis, bool async = false)
        {
            this._analyses.Add(new Tuple<IPortalGeniusAnalysis, bool>(analysis, async));

        }
    }
}
