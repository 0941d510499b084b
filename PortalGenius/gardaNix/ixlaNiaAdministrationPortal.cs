/*
 * Fetches JSON text from a fixed service address: each call builds a new REST client on that base
 * address, logs the requested path, and returns the GET response body.
 */
using log4net;
using RestSharp;
using System;
using System.Reflection;
using gardaNix.PortalGenius.Web;

namespace gardaNix
{
    public class ixlaNiaAdministrationPortal : IAdministrationPortal
    {
        private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private const string SERVICEURL = "https://www.portal-vendor.example/Administration/API/PortalGenius";

        public string GetJsonData(string url)
        {
            var restClient = new PortalGeniusRestClient(new Uri(SERVICEURL));
            _log.Debug(url);
            // RestSharp resolves this path against the client's base address.
            var request = new RestRequest(url);
            return restClient.Get(request).Content;
        }
    }
}
