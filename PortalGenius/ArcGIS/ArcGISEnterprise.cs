/*
 * Wraps GET calls to a portal REST API for subclasses. Each request goes through a REST client,
 * carries a token from the shared `_token` and `f=json`, and its JSON body is turned into a typed
 * result. Single-response methods send their output through `ParseContent`, which logs problems
 * and returns the type's default value instead of a result. The paging methods keep asking for 100
 * items at a time until the portal reports no next start. The search method splits one search into
 * several queries and runs their paging loops in parallel.
 */
using System.Collections.Concurrent;
using System.Reflection;

using Esri.ArcGISRuntime.Portal;

using log4net;

using Newtonsoft.Json;

using RestSharp;

using gardaNix.PortalGenius.ArcGIS.Authentication;
using gardaNix.PortalGenius.ArcGIS.Domain;
using gardaNix.PortalGenius.Web;

namespace gardaNix.PortalGenius.ArcGIS;

public abstract class ArcGISEnterprise
{
    /// <summary>
    /// Shared by every method except `GetDataFromPortal(Uri, ...)`, which may build its own client.
    /// Relative `uriQuery` values resolve against this client's base address.
    /// </summary>
    protected readonly IPortalGeniusRestClient _arcgisClient;

    protected readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    /// <summary>
    /// `GetToken` is called on every request rather than once, so each request asks
    /// `TokenInformation` for a token at send time.
    /// </summary>
    protected TokenInformation _token;

    protected List<PortalItemType> PortalItemTypesForItemData = new()
    {
        PortalItemType.FeatureService,
        PortalItemType.ImageService,
        PortalItemType.MapService,
        PortalItemType.WebMap
    };

    public ArcGISEnterprise(Uri portalUri, string refreshToken, string accessToken,
        IPortalGeniusRestClient webClient = null)
    {
        // An injected client takes precedence; otherwise a client rooted at the portal URI is
        // created.
        _arcgisClient = webClient ?? new PortalGeniusRestClient(portalUri);

        _token = new TokenInformation(refreshToken, accessToken, portalUri);
    }

    /// <summary>
    /// Follows the portal's paging: each response's `NextStart` becomes the next request's `start`,
    /// and `-1` ends the loop. For example, pages answering `nextStart` 101, then 201, then -1 give
    /// three requests and three list entries. The first request uses whatever `NextStart` a freshly
    /// constructed `T` holds.
    /// </summary>
    internal async Task<List<T>> GetDataFromPortalWithPagingAsync<T>(string uriQuery)
        where T : IPagingResult, IErrorResult, new()
    {
        try
        {
            // Pages are added from a single loop, in page order.
            var result = new List<T>();

            var page = new T();

            // A null page, which deserializing a body of `null` yields, also stops the loop.
            while (page != null && page.NextStart > -1)
            {
                var request = new RestRequest(uriQuery);
                request.AddQueryParameter("token", _token.GetToken());
                request.AddQueryParameter("f", "json");
                request.AddQueryParameter("num", "100");
                request.AddQueryParameter("start", page.NextStart.ToString());

                var response = await _arcgisClient.ExecuteGetAsync(request);
                var jsonResult = response.Content;

                try
                {
                    // The body is first checked against the error shape, so a portal error is not
                    // mistaken for a normal page.
                    var error = JsonConvert.DeserializeObject<ErrorJsonResponse>(jsonResult);
                    if (error?.Error != null)
                    {
                        // The error becomes a final entry with `NextStart` -1 and the message, so
                        // callers find it in the list after any pages already fetched.
                        page = new T { NextStart = -1 };
                        page.ErrorMessage = error.Error.Message;
                        result.Add(page);

                        _log.Error($"arcgisrest: {response.ResponseUri}{Environment.NewLine}{jsonResult}");
                        _log.Error($"{response.ResponseUri}: {page.ErrorMessage}");

                        break;
                    }
                }
                catch (Exception ex)
                {
                    // On unreadable JSON the loop stops and the pages gathered so far are
                    // returned.
                    _log.Exception(ex);

                    _log.Error("error in JSON (get data with paging): " + uriQuery);

                    break;
                }

                _log.Debug($"arcgisrest: {response.ResponseUri}{Environment.NewLine}{jsonResult}");

                try
                {
                    // The deserialized page replaces `page`, so its `NextStart` decides whether
                    // the loop continues.
                    page = JsonConvert.DeserializeObject<T>(jsonResult);
                    result.Add(page);
                }
                catch (Exception ex)
                {
                    _log.Exception(ex);

                    _log.Error("error in JSON (get data with paging): " + uriQuery);

                    break;
                }
            }

            return result.ToList();
        }
        catch (Exception ex)
        {
            _log.Error(uriQuery);
            _log.Error(ex);
        }

        // Reached only when the outer catch ran; any pages collected before that exception are
        // dropped.
        return new List<T>();
    }

    /// <summary>
    /// `encode` applies only to the extra parameters; `token` and `f` are added with default
    /// encoding.
    /// </summary>
    public async Task<T> GetDataFromPortalAsync<T>(string uriQuery, bool encode = true,
        params Tuple<string, string>[] extraQueryParameters)
    {
        var request = new RestRequest(uriQuery) { UseDefaultCredentials = true };
        request.AddQueryParameter("token", _token.GetToken());
        request.AddQueryParameter("f", "json");

        foreach (var (name, value) in extraQueryParameters)
            request.AddQueryParameter(name, value, encode);

        var response = await _arcgisClient.ExecuteGetAsync(request);

        return ParseContent<T>(response.Content, response.ResponseUri);
    }

    /// <summary>
    /// With `PortalToken` the portal token is sent, and with `ServerToken` a token is requested for
    /// this specific URI. Any other mode sends no token. Without an injected client, a client is
    /// built from the URI's scheme, host and port.
    /// </summary>
    protected T GetDataFromPortal<T>(Uri uri, TokenMode tokenMode = TokenMode.PortalToken,
        bool useStronglyTypeJsonConversion = false, IPortalGeniusRestClient webClient = null)
    {
        // A client built here is rooted at scheme, host and port only, and the full path and
        // query go into the request instead.
        var genericRestApi = webClient ??
                             new PortalGeniusRestClient(new Uri(uri.GetLeftPart(UriPartial.Authority)));

        // `PathAndQuery` keeps any query string already in `uri`, and the token and `f` parameters
        // are appended to it.
        var request = new RestRequest(uri.PathAndQuery);

        switch (tokenMode)
        {
            case TokenMode.PortalToken:
                request.AddQueryParameter("token", _token.GetToken());
                break;

            case TokenMode.ServerToken:
                request.AddQueryParameter("token", _token.GetServerToken(uri));
                break;
        }

        request.AddQueryParameter("f", "json");

        var response = genericRestApi.Get(request);

        // When `useStronglyTypeJsonConversion` is set, the content is checked against `T` instead
        // of only for being well-formed JSON.
        return ParseContent<T>(response.Content, response.ResponseUri, useStronglyTypeJsonConversion);
    }

    /// <summary>
    /// Returns the body as is, with no JSON check, error detection or logging.
    /// </summary>
    protected string GetRawDataFromPortal(string uriQuery)
    {
        var request = new RestRequest(uriQuery) { UseDefaultCredentials = true };
        request.AddQueryParameter("token", _token.GetToken());
        request.AddQueryParameter("f", "json");

        var response = _arcgisClient.Get(request);

        return response.Content;
    }

    protected T GetDataFromPortal<T>(string uriQuery, params Tuple<string, string>[] extraQueryParameters)
    {
        var request = new RestRequest(uriQuery) { UseDefaultCredentials = true };

        request.AddQueryParameter("token", _token.GetToken());
        request.AddQueryParameter("f", "json");

        foreach (var (name, value) in extraQueryParameters)
            request.AddQueryParameter(name, value);

        var response = _arcgisClient.Get(request);

        return ParseContent<T>(response.Content, response.ResponseUri);
    }

    /// <summary>
    /// Like `GetRawDataFromPortal`, but also writes the path and body to the debug log.
    /// </summary>
    protected string GetDataFromPortal(string uriQuery)
    {
        var request = new RestRequest(uriQuery) { UseDefaultCredentials = true };
        request.AddQueryParameter("token", _token.GetToken());
        request.AddQueryParameter("f", "json");

        var response = _arcgisClient.Get(request);

        var result = response.Content;

        _log.Debug("arcgisrest: " + response.ResponseUri.AbsolutePath + Environment.NewLine + result);

        return result;
    }

    /// <summary>
    /// Returns default in four cases, checked in this order: empty content, invalid JSON, a portal
    /// error object, and a failed conversion to `T`. The error check runs before conversion, so an
    /// error body is never returned as a `T`.
    /// </summary>
    private T ParseContent<T>(string content, Uri response, bool useStronglyTypeJsonConversion = false)
    {
        _log.Debug(response?.AbsoluteUri);

        if (string.IsNullOrEmpty(content))
        {
            _log.Warn("no content for url: " + response?.AbsoluteUri);

            return default;
        }

        // `&&` binds tighter than `||`, so exactly one of the two validity checks applies,
        // depending on the flag.
        if (!useStronglyTypeJsonConversion && !content.IsValidJson() ||
            useStronglyTypeJsonConversion && !content.IsValidJson<T>())
        {
            _log.Error("json invalid: " + response.AbsoluteUri);
            _log.Error("arcgisrest: " + response.AbsoluteUri + Environment.NewLine + content);

            return default;
        }

        try
        {
            // If the content does not fit the error shape, the exception is ignored and parsing
            // continues.
            var error = JsonConvert.DeserializeObject<ErrorJsonResponse>(content);
            if (error?.Error != null)
            {
                _log.Error(error.Error.Message ?? "");
                _log.Error("arcgisrest: " + response.AbsoluteUri + Environment.NewLine + content);

                return default;
            }
        }
        catch
        {
            // normal case, no error content
        }

        // For `string` the validated raw body is returned without deserialization.
        if (typeof(T) == typeof(string)) return (T)(object)content;

        try
        {
            var result = JsonConvert.DeserializeObject<T>(content);
            _log.Debug("arcgisrest: " + response.AbsoluteUri + Environment.NewLine + content);

            return result;
        }
        catch (Exception ex)
        {
            _log.Error(response.AbsoluteUri);
            _log.Error("arcgisrest: " + response.AbsoluteUri + Environment.NewLine + content);
            _log.Error(ex);

            return default;
        }
    }

    /// <summary>
    /// Synchronous counterpart of `GetDataFromPortalWithPagingAsync`, with the same loop and error
    /// handling but blocking `Get` calls.
    /// </summary>
    internal List<T>
        GetDataFromPortalWithPaging<T>(string uriQuery) where T : IPagingResult, IErrorResult, new()
    {
        try
        {
            var result = new List<T>();

            var page = new T();

            while (page != null && page.NextStart > -1)
            {
                var request = new RestRequest(uriQuery);
                request.AddQueryParameter("token", _token.GetToken());
                request.AddQueryParameter("f", "json");
                request.AddQueryParameter("num", "100");
                request.AddQueryParameter("start", page.NextStart.ToString());

                var response = _arcgisClient.Get(request);
                var jsonResult = response.Content;

                try
                {
                    var error = JsonConvert.DeserializeObject<ErrorJsonResponse>(jsonResult);
                    if (error?.Error != null)
                    {
                        page = new T { NextStart = -1 };
                        page.ErrorMessage = error.Error.Message;
                        result.Add(page);

                        _log.Error($"arcgisrest: {response.ResponseUri}{Environment.NewLine}{jsonResult}");
                        _log.Error($"{response.ResponseUri}: {page.ErrorMessage}");

                        break;
                    }
                }
                catch (Exception ex)
                {
                    _log.Exception(ex);

                    _log.Error("error in JSON (get data with paging): " + uriQuery);

                    break;
                }

                _log.Debug($"arcgisrest: {response.ResponseUri}{Environment.NewLine}{jsonResult}");

                try
                {
                    page = JsonConvert.DeserializeObject<T>(jsonResult);
                    result.Add(page);
                }
                catch (Exception ex)
                {
                    _log.Exception(ex);

                    _log.Error("error in JSON (get data with paging): " + uriQuery);

                    break;
                }
            }

            return result;
        }
        catch (Exception ex)
        {
            _log.Error(uriQuery);
            _log.Error(ex);
        }

        return new List<T>();
    }

    /// <summary>
    /// Builds the base search string from the org id plus optional extra text. For example, orgId
    /// `abc` and extra `type:Web Map` give `orgid:abc AND (type:Web Map)`. Date paging is turned
    /// off for portals at version 10.6.1 or lower.
    /// </summary>
    protected async Task<List<T>> SearchDataFromPortalAsync<T>(string uriQuery, string orgId,
        ArcGISDataRetrieverSettings dataRetrieverSettings,
        QueryState queryState, Version portalVersion = null, bool useDatePaging = false,
        string additionalQueryText = "")
    {
        var q = $"orgid:{orgId}";

        if (!string.IsNullOrEmpty(additionalQueryText)) q += $" AND ({additionalQueryText})";

        _log.Debug($"portal version: {portalVersion}");

        //this is a break in API: Server-side paging yields bad results when filtering on modified/created
        //hack to disable date paging for servers <=10.6.1
        if (useDatePaging && portalVersion != null && portalVersion <= new Version(10, 6, 1))
            useDatePaging = false;

        var queryBuilder = new SearchDataQueryBuilder(dataRetrieverSettings);

        // The builder may split the search into several queries; each one gets its own task and
        // its own paging loop.
        var queries = queryBuilder.CreateListOfQueries(q, queryState, useDatePaging);

        // A concurrent bag is needed because several tasks add items at once. The final list is
        // therefore in no guaranteed order across queries or within them.
        var result = new ConcurrentBag<T>();
        var tasks = new List<Task>();

        foreach (var query in queries)
        {
            var requestTask = Task.Run(() =>
            {
                var r = SearchDataFromPortal<T>(uriQuery, query);
                // `Parallel.ForEach` only copies the finished page results into the bag, so item
                // order within a query is not kept either.
                Parallel.ForEach(r, item => { result.Add(item); });
            });

            tasks.Add(requestTask);
        }

        // Waits for every query. An exception thrown in any task surfaces here instead of being
        // logged as a partial result.
        await Task.WhenAll(tasks).ConfigureAwait(false);

        return result.ToList();
    }

    /// <summary>
    /// Pages through one search query. On a portal error or unreadable JSON it stops and returns
    /// the items collected so far, without recording the error in the result.
    /// </summary>
    private List<T> SearchDataFromPortal<T>(string uriQuery, string query)
    {
        var result = new List<T>();
        var searchResult = new SearchResult<T>();

        // A new `SearchResult<T>` supplies the first `start` value; after that, each response's
        // `NextStart` drives the loop until it reports -1.
        while (searchResult.NextStart > -1)
        {
            var request = new RestRequest(uriQuery);
            request.UseDefaultCredentials = true;
            request.AddQueryParameter("token", _token.GetToken());
            request.AddQueryParameter("f", "json");
            request.AddQueryParameter("q", query);
            request.AddQueryParameter("num", "100");
            request.AddQueryParameter("start", searchResult.NextStart.ToString());

            var response = _arcgisClient.Get(request);
            _log.Debug(response.ResponseUri);
            var jsonResult = response.Content;

            try
            {
                var error = JsonConvert.DeserializeObject<ErrorJsonResponse>(jsonResult);
                if (error?.Error != null)
                {
                    searchResult.NextStart = -1;

                    _log.Error($"arcgisrest: {response.ResponseUri}{Environment.NewLine}{jsonResult}");
                    _log.Error($"{response.ResponseUri}: {error.Error.Message}");

                    break;
                }
            }
            catch (Exception ex)
            {
                _log.Exception(ex);

                _log.Error("error in JSON: " + jsonResult);

                break;
            }

            _log.Debug($"arcgisrest: {response.ResponseUri}{Environment.NewLine}{jsonResult}");

            try
            {
                // Only the `Results` of each page are kept; the paging fields are used just to
                // decide whether to fetch the next page.
                searchResult = JsonConvert.DeserializeObject<SearchResult<T>>(jsonResult);
                result.AddRange(searchResult.Results);
            }
            catch (Exception ex)
            {
                _log.Exception(ex);

                _log.Error("error in JSON (searchresult): " + uriQuery + " " + query);

                break;
            }
        }

        return result;
    }
}
