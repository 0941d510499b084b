/*
 * Contract for an asynchronous portal login that returns a result, and for revoking a refresh
 * token.
 */
using System.Threading.Tasks;

namespace gardaNix.PortalGenius.ArcGIS.Authentication
{
	public interface IAuthenticationHandler
	{
		Task<ArcGISPortalLoginResult> LoginAsync();
		void RevokeToken(string refreshToken);
	}
}
