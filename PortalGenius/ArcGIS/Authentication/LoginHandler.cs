/*
 * Template for logging in to a portal. LoginAsync logs the portal URL; for ArcGIS Enterprise
 * portals it first calls the subclass's RegisterService and installs CreateCredentials as the
 * runtime's challenge handler, and then it delegates to ExecuteLoginAsync. Subclasses supply those
 * three steps and token revocation. The portal record given to the constructor fixes the URL for
 * the object's lifetime.
 */
using System;
using System.Reflection;
using System.Threading.Tasks;
using Esri.ArcGISRuntime.Security;
using log4net;
using gardaNix.PortalGenius.Database.Domain;
using gardaNix.PortalGenius.Domain.ArcGIS;

namespace gardaNix.PortalGenius.ArcGIS.Authentication
{
	public abstract class LoginHandler : IAuthenticationHandler
	{
		protected readonly Uri _portalUrl;
		protected readonly PortalGeniusPortal _portalGeniusPortal;
		protected static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		public abstract void RevokeToken(string refreshToken);

		public LoginHandler(PortalGeniusPortal portalGeniusPortal)
		{
			_portalGeniusPortal = portalGeniusPortal;
			_portalUrl = portalGeniusPortal.PortalUri;
		}
		public Task<ArcGISPortalLoginResult> LoginAsync()
		{
			_log.Debug(_portalUrl);
			if (_portalGeniusPortal.ArcGISPortalType == ArcGISPortalType.ArcGISEnterprise)
			{
				RegisterService();
				// AuthenticationManager.Current is process-wide, so this replaces any handler set
				// earlier. Other portal types keep whichever handler is already installed.
				AuthenticationManager.Current.ChallengeHandler = new ChallengeHandler(CreateCredentials);
			}
			return ExecuteLoginAsync();
		}

		protected abstract Task<ArcGISPortalLoginResult> ExecuteLoginAsync();


		protected abstract void RegisterService();

		protected abstract Task<Credential> CreateCredentials(CredentialRequestInfo arg);
	}
}
