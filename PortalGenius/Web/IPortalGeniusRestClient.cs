/*
 * Declares a RestSharp client contract that adds a single-request Get method.
 */
using RestSharp;

namespace gardaNix.PortalGenius.Web
{
    public interface IPortalGeniusRestClient : IRestClient
    {
        IRestResponse Get(IRestRequest request);
    }
}
