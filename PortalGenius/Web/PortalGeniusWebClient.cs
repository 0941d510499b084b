/*
 * Builds a web client that inherits a configurable timeout, sends the default credentials, and
 * routes traffic through a proxy only when the proxy settings resolved from the MvvmCross
 * container ask for one.
 */
using System;
using System.Net;
using System.Reflection;
using log4net;
using MvvmCross;
using gardaNix.Library;
using gardaNix.PortalGenius.Domain;

namespace gardaNix.PortalGenius.Web
{
    public class PortalGeniusWebClient : TimeoutWebClient
    {
        private readonly ILog _log =
            LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The parameterless form uses 30000 ms, which is 30 seconds.
        /// </summary>
        public PortalGeniusWebClient() : this(30000)
        {

        }

        public PortalGeniusWebClient(int timeoutPeriodInMilliseconds) : base(timeoutPeriodInMilliseconds)
        {
            UseDefaultCredentials = true;

            var proxyInformation = Mvx.IoCProvider.Resolve<ProxyInformation>();

            if (proxyInformation.UseProxy)
            {
                // The port is held as text, so Int32.Parse throws if it is not a valid integer.
                var proxyAddress = UriHelper.CreateFromAddressAndPort(proxyInformation.Address, Int32.Parse(proxyInformation.Port));

                _log.Debug("proxy address: " + proxyAddress.AbsoluteUri);

                Proxy = new WebProxy(proxyAddress);
            }
            else
            {
                // A null proxy means requests go out directly instead of through the system
                // default proxy.
                Proxy = null;
            }

        }

    }
}
