/*
 * Builds a WebProxy from ProxyInformation registered in the MvvmCross IoC container. A null result
 * means no proxy should be used, which happens when the container is missing, no settings are
 * registered, or UseProxy is false.
 */
using System.Net;
using MvvmCross;
using gardaNix.PortalGenius.Domain;
using gardaNix.Library;
using log4net;
using System.Reflection;

namespace gardaNix.PortalGenius.Library.Services
{
    public class ProxyHelper
    {
        private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);


        public static WebProxy GetProxy()
        {
            // The null check and TryResolve let this run before the container is set up or without
            // registered settings.
            if (Mvx.IoCProvider != null && Mvx.IoCProvider.TryResolve(out ProxyInformation proxySettings) && proxySettings.UseProxy)
            {
                return CreateProxy(proxySettings);
            }
            return null;
        }

        private static WebProxy CreateProxy(ProxyInformation proxySettings)
        {
            // int.Parse throws if Port is empty or non-numeric, so a misconfigured port surfaces
            // as an exception, not a null proxy.
            var proxyUri = UriHelper.CreateFromAddressAndPort(proxySettings.Address, int.Parse(proxySettings.Port));
            _log.Debug(@"proxy address: " + proxyUri.AbsoluteUri);
            
            var proxy = new WebProxy(proxyUri);

            if (proxySettings.ExceptAddresses != null)
            {
                // WebProxy treats bypass entries as regular expressions matched against request
                // addresses.
                proxy.BypassArrayList.AddRange(proxySettings.ExceptAddresses);
            }

            return proxy;
        }

    }

}
