using System;
using System.Net;
using System.Net.Security;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using RestSharp;
using log4net;
using gardaNix.PortalGenius.Library.Services;

namespace gardaNix.PortalGenius.Web
{
    /// <summary>
    /// RestClient for use so we can control the rest connections used
    /// </summary>
    public class PortalGeniusRestClient : RestClient, IPortalGeniusRestClient
    {
        private readonly ILog _log =
                    LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public PortalGeniusRestClient(Uri serviceUri) : base(serviceUri)
        {
            // This sets the protocol for the whole process, not just this client, so every later
            // connection in the app is limited to TLS 1.2.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            // The proxy is read once here, so later proxy changes don't reach an existing client.
            Proxy = ProxyHelper.GetProxy();
        }

        /// <summary>
        /// this callback routine logs any certificate validation errors
        /// and accepts only certificates that passed validation
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="certificate"></param>
        /// <param name="chain"></param>
        /// <param name="sslpolicyerrors"></param>
        /// <returns></returns>
        private bool SslValidationCallback(object sender, X509Certificate certificate, X509Chain chain,
            SslPolicyErrors sslpolicyerrors)
        {
            if (sslpolicyerrors != SslPolicyErrors.None)
            {
                _log.Debug(sslpolicyerrors);
            }
            // Any policy error, even one that was only logged, rejects the certificate; only a
            // certificate with no errors is accepted.
            return sslpolicyerrors == SslPolicyErrors.None;
        }

        public IRestResponse Get(IRestRequest request)
        {
            // The request is always sent as a GET, whatever method it was built with.
            return Execute(request, Method.GET);
        }
    }
}
