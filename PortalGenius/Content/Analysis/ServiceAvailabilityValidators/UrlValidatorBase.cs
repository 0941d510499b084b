/*
 * Holds the request flow for validators that need no token. By default the item's service URL is
 * fetched as is, but WMS and WFS items get a URL built by the subclass. The response goes to the
 * subclass's CheckResponse, and any exception makes the check return true, so a failed request
 * counts as broken.
 */
using log4net;
using gardaNix.PortalGenius.Database.Domain;
using gardaNix.PortalGenius.Domain;
using gardaNix.PortalGenius.Library;
using gardaNix.PortalGenius.Web;

namespace gardaNix.PortalGenius.Content.Analysis.ServiceAvailabilityValidators
{
    internal abstract class UrlValidatorBase: IUrlValidator
    {
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private readonly int _webclientTimeout;

        protected abstract bool CheckResponse(string responseMessage);
        /// <summary>
        /// Used only for WMS and WFS items; for other types the stored service URL is requested
        /// unchanged.
        /// </summary>
        protected abstract Uri CreateUrl(DatabaseItem service);

        public UrlValidatorBase(int timeOutForWebclient)
        {
            _webclientTimeout = timeOutForWebclient;
        }

        public bool IsInValid(DatabaseItem service)
        {
            var uri = service.ServiceUrl;

            if (service.Type == PortalGeniusItemType.WMS||
                service.Type == PortalGeniusItemType.WFS)
            {
                uri = CreateUrl(service);
            }

            // The Uri overload can also be called directly to check an address without an item.
            return IsInValid(uri);
        }

        public bool IsInValid(Uri uri)
        {
            log.Debug($"url to validate: {uri}");
            try
            {
                using (PortalGeniusWebClient client = new(_webclientTimeout))
                {

                    // The whole request and check sit in one try block, so both a download error
                    // and an exception from CheckResponse end as invalid.
                    var responseMessage=client.DownloadString(uri);
                    return CheckResponse(responseMessage);
                }
            }
            catch (Exception e)
            {
                log.Error(uri);
                log.Exception(e);
                return true;
            }
        }
    }
}
