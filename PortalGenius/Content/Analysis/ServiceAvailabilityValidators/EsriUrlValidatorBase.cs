/*
 * Holds the request flow shared by the Esri REST validators. The subclass builds the URL, a token
 * is appended unless the item has public access, the response is downloaded, and the subclass's
 * CheckResponse decides whether it is invalid. Any exception during the download or the check
 * makes IsInValid return true, so an unreachable service counts as broken.
 */
using log4net;
using Newtonsoft.Json;
using gardaNix.PortalGenius.ArcGIS.Domain;
using gardaNix.PortalGenius.Database.Domain;
using gardaNix.PortalGenius.Domain;
using gardaNix.PortalGenius.Library;
using gardaNix.PortalGenius.Web;

namespace gardaNix.PortalGenius.Content.Analysis.ServiceAvailabilityValidators
{
    internal abstract class EsriUrlValidatorBase : IUrlValidator
    {
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private readonly int _webclientTimeout;
        private readonly string _token;

        /// <summary>
        /// Returns true when the downloaded text shows that the service is invalid.
        /// </summary>
        protected abstract bool CheckResponse(string responseMessage);
        /// <summary>
        /// Must return a URL that already has a query string, because the token is appended with
        /// "&amp;".
        /// </summary>
        protected abstract string CreateUrl(DatabaseItem service);

        public EsriUrlValidatorBase(string token, int timeOutForWebclient)
        {
            _token = token;
            _webclientTimeout = timeOutForWebclient;
        }

        public bool IsInValid(DatabaseItem service)
        {
            log.Debug("--- start isinvalid ---");
            // Public items are requested anonymously; every other access level gets the shared
            // token.
            var token = service.Access != PortalGeniusAccessType.Public
                ? "&token=" + _token
                : string.Empty;
            var serviceUrl = CreateUrl(service);
            var uri = serviceUrl + token;
            // Only serviceUrl, which lacks the token part, is ever logged.
            log.Debug("-- " + serviceUrl);
            try
            {

                using (PortalGeniusWebClient client = new(_webclientTimeout))
                {
                    log.Debug("-- esri service url: " + serviceUrl);
                    var responseMessage = client.DownloadString(uri);
                    var isInvalid = CheckResponse(responseMessage);
                    if (isInvalid)
                    {
                        log.Error(serviceUrl);
                    }
                    return isInvalid;
                }
            }
            catch (System.Net.WebException webEx)
            {
                log.Error("-- " + serviceUrl);
                // A timeout is recognised only by this exact text in the exception message; any
                // other web error logs its message instead.
                if (webEx.Message.Contains("The operation has timed out"))
                {
                    log.Error("getting json from url: " + serviceUrl + " timed out");
                }
                else
                {
                    log.Error(webEx.Message);
                }
            }
            catch (Exception ex)
            {
                log.Error("-- " + serviceUrl);
                log.Exception(ex);
                log.Debug("--- eind isinvalid ---");
            }

            // Reached only through the catch blocks, so a failed request counts as invalid.
            return true;
        }

        /// <summary>
        /// Replaces a null response with an empty JSON object so that later parsing gets valid
        /// input.
        /// </summary>
        protected string GetResponseMessageForErrorLogging(string responseMessage)
        {
            return responseMessage ?? "{}";
        }
    }
}
