/*
 * Availability check for WFS services, built on UrlValidatorBase with a default timeout of 5000.
 * CreateUrl derives a GetCapabilities request from the item's service URL. CheckResponse parses
 * the reply as XML and reports whether it carries an OWS exception.
 */
using System;
using System.Linq;
using System.Reflection;
using log4net;
using gardaNix.PortalGenius.Database.Domain;

namespace gardaNix.PortalGenius.Content.Analysis.ServiceAvailabilityValidators
{
    internal class WFSValidator : UrlValidatorBase
    {
        private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public WFSValidator(int webclientTimeOut = 5000) : base(webclientTimeOut)
        {
        }

        protected override bool CheckResponse(string responseMessage)
        {
            var ns = (System.Xml.Linq.XNamespace) "http://www.opengis.net/ows";
            var xDocument = System.Xml.Linq.XElement.Parse(responseMessage);
            _log.Debug(xDocument);
            // Only direct children of the root element are searched, and only in the OWS
            // namespace. XElement.Parse throws on a reply that is not XML.
            return xDocument.Elements(ns + "Exception").Count() > 0;
        }

        protected override Uri CreateUrl(DatabaseItem service)
        {
            return new Uri(service.ServiceUrl.AbsoluteUri + (service.ServiceUrl.Query.Length > 0 ? "&" : "?") + "request=GetCapabilities");
        }
    }
}
