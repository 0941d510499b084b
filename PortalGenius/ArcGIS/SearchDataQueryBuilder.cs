/*
 * Builds search query strings that narrow a base query to created and modified time ranges, chosen
 * by the QueryState and by the settings' first-load flag, last sync date and oldest entity date.
 * CreateListOfQueries is the entry point: without date paging it returns one query from
 * CreateBaseQuery, with paging it has CreateBaseQueries walk two-month windows backwards, each
 * formatted by CreateQuery.
 */
using System;
using System.Collections.Generic;
using gardaNix.PortalGenius.Domain;

namespace gardaNix.PortalGenius.ArcGIS
{
    internal class SearchDataQueryBuilder
    {
        /// <summary>
        /// Negative so AddMonths steps each window back in time by two months.
        /// </summary>
        private const int _periodLengthInMonths = -2;
        private ArcGISDataRetrieverSettings _dataRetrieverSettings;

        private readonly log4net.ILog _log =
            log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public SearchDataQueryBuilder(ArcGISDataRetrieverSettings dataRetrieverSettings)
        {
            _dataRetrieverSettings = dataRetrieverSettings;
        }

        internal List<string> CreateListOfQueries(string baseQuery, QueryState queryState, bool datePaging = false)
        {
            // Paging is opt-in; the default returns a single-element list.
            if (!datePaging) return CreateBaseQuery(baseQuery, queryState);

            switch (queryState)
            {
                case QueryState.Unfiltered:
                    if (_dataRetrieverSettings.FirstTimeLoad)
                    {
                        // A first load pages back to a fixed start date instead of the oldest
                        // stored entity date.
                        return CreateBaseQueries(baseQuery, QueryState.Unfiltered, DateTime.Now, new DateTime(2009, 1, 1));
                    }
                    return CreateBaseQueries(baseQuery, QueryState.Unfiltered, DateTime.Now, _dataRetrieverSettings.OldestPortalGeniusEntityDateTime);
                case QueryState.CreatedOrModified:
                    // Passing the last sync date as start clips the first window to it; with a
                    // sync under two months back the result is the single window from the sync to
                    // now plus one day.
                    return CreateBaseQueries(baseQuery, QueryState.CreatedOrModified, DateTime.Now, _dataRetrieverSettings.LastTimeSyncDate, _dataRetrieverSettings.LastTimeSyncDate);
                case QueryState.Unmodified:
                    return CreateBaseQueries(baseQuery, QueryState.Unmodified, _dataRetrieverSettings.LastTimeSyncDate.AddHours(1), _dataRetrieverSettings.OldestPortalGeniusEntityDateTime);
                default:
                    // Any other state yields no queries at all.
                    return new List<string>();
            }
        }

        /// <summary>
        /// The first window runs from end minus two months to end, plus one day for states other
        /// than Unmodified; each loop pass moves it back two months while its newer bound is after
        /// loopEnd. The last window built lies at or before loopEnd and RemoveAt drops it. With end
        /// E and loopEnd E minus five months (Unmodified): [E-2m,E], [E-4m,E-2m], [E-6m,E-4m],
        /// [E-8m,E-6m] are built and three remain. If end is not after loopEnd, the list comes back
        /// empty.
        /// </summary>
        private List<string> CreateBaseQueries(string baseQuery, QueryState queryState, DateTime end, DateTime loopEnd, DateTime start = default)
        {
            var baseQueryList = new List<string>();
            var startOfPeriod = end;
            if (queryState != QueryState.Unmodified) startOfPeriod = startOfPeriod.AddDays(1);
            var endOfPeriod = end.AddMonths(_periodLengthInMonths);

            if (start != default && start > endOfPeriod)
            {
                endOfPeriod = start;
            }

            // CreateQuery's parameters are named the other way round; the older date is passed
            // first so the range reads [older TO newer].
            var query = CreateQuery(baseQuery, endOfPeriod, startOfPeriod, queryState);
            baseQueryList.Add(query);

            while (startOfPeriod > loopEnd)
            {
                startOfPeriod = endOfPeriod;
                endOfPeriod = startOfPeriod.AddMonths(_periodLengthInMonths);
                baseQueryList.Add(CreateQuery(baseQuery, endOfPeriod, startOfPeriod, queryState));
            }

            // The log includes the final window even though it is removed next.
            baseQueryList.ForEach((x) => _log.Debug(x));
            baseQueryList.RemoveAt(baseQueryList.Count - 1);

            return baseQueryList;
        }

        /// <summary>
        /// Produces one query over the whole range; created and modified use the same bounds,
        /// joined by OR except for Unmodified, which requires both. Any other state keeps
        /// DefaultLoginDate for both bounds.
        /// </summary>
        private List<string> CreateBaseQuery(string baseQuery, QueryState queryState)
        {
            var startOfPeriod = PortalGeniusProject.DefaultLoginDate;
            var endOfPeriod = PortalGeniusProject.DefaultLoginDate;
            string queryConnector = "OR";

            switch (queryState)
            {
                case QueryState.Unfiltered:
                    if (_dataRetrieverSettings.FirstTimeLoad)
                    {
                        // A first load without paging returns the base query with no date filter.
                        return new List<string> { baseQuery };
                    }

                    startOfPeriod = _dataRetrieverSettings.OldestPortalGeniusEntityDateTime;
                    endOfPeriod = DateTime.Now.AddDays(1);
                    break;
                case QueryState.CreatedOrModified:
                    startOfPeriod = _dataRetrieverSettings.LastTimeSyncDate;
                    endOfPeriod = DateTime.Now.AddDays(1);
                    break;
                case QueryState.Unmodified:
                    startOfPeriod = _dataRetrieverSettings.OldestPortalGeniusEntityDateTime;
                    endOfPeriod = _dataRetrieverSettings.LastTimeSyncDate.AddHours(1);
                    queryConnector = "AND";
                    break;
            }
            string queryBetweenDates = $"{baseQuery} AND ((created: [{startOfPeriod.TimeStampInMilliseconds()} TO {endOfPeriod.TimeStampInMilliseconds()}]) {queryConnector} (modified: [{startOfPeriod.TimeStampInMilliseconds()} TO {endOfPeriod.TimeStampInMilliseconds()}]))";
            _log.Debug($"{baseQuery} AND ((created: [{startOfPeriod.TimeStampInMilliseconds()} TO {endOfPeriod.TimeStampInMilliseconds()}]) {queryConnector} (modified: [{startOfPeriod.TimeStampInMilliseconds()} TO {endOfPeriod.TimeStampInMilliseconds()}]))");
            _log.Debug($"{baseQuery} AND ((created: [{startOfPeriod} TO {endOfPeriod}]) {queryConnector} (modified: [{startOfPeriod} TO {endOfPeriod}]))");
            return new List<string> { queryBetweenDates };
        }

        /// <summary>
        /// Unfiltered filters on created only; CreatedOrModified matches either field, and every
        /// other state requires both.
        /// </summary>
        private string CreateQuery(string baseQuery, DateTime startOfPeriod, DateTime endOfPeriod, QueryState state)
        {
            _log.Debug($"query state: {state}");
            string query;
            string queryConnector = state == QueryState.CreatedOrModified ? "OR" : "AND";

            switch (state)
            {
                case QueryState.Unfiltered:
                    query = $"{baseQuery} AND created: [{startOfPeriod.TimeStampInMilliseconds()} TO {endOfPeriod.TimeStampInMilliseconds()}]";
                    _log.Debug($"{baseQuery} AND created: [{startOfPeriod.TimeStampInMilliseconds()} TO {endOfPeriod.TimeStampInMilliseconds()}]");
                    _log.Debug($"{baseQuery} AND created: [{startOfPeriod} TO {endOfPeriod}]");
                    break;
                default:
                    query = $"{baseQuery} AND ((created: [{startOfPeriod.TimeStampInMilliseconds()} TO {endOfPeriod.TimeStampInMilliseconds()}]) {queryConnector} (modified: [{startOfPeriod.TimeStampInMilliseconds()} TO {endOfPeriod.TimeStampInMilliseconds()}]))";
                    _log.Debug($"{baseQuery} AND ((created: [{startOfPeriod.TimeStampInMilliseconds()} TO {endOfPeriod.TimeStampInMilliseconds()}]) {queryConnector} (modified: [{startOfPeriod.TimeStampInMilliseconds()} TO {endOfPeriod.TimeStampInMilliseconds()}]))");
                    _log.Debug($"{baseQuery} AND ((created: [{startOfPeriod} TO {endOfPeriod}]) {queryConnector} (modified: [{startOfPeriod} TO {endOfPeriod}]))");
                    break;
            }
            return query;
        }
    }
}
