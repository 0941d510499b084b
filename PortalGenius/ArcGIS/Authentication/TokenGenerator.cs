/*
 * Calls an ArcGIS portal's token endpoints over HTTP. It generates a portal token from a username
 * and password, exchanges a portal token for one valid on a given server, and refreshes or revokes
 * OAuth2 refresh tokens. Each method builds its own form-encoded request and posts it. Token
 * replies are read first as an error object and then as a token object. Failures inside the
 * parsing blocks are logged and reported through a null result or an error message, not thrown.
 */
using System;
using System.Collections.Specialized;
using System.Reflection;
using System.Security;
using System.Text;
using log4net;
using Newtonsoft.Json;
using RestSharp;
using gardaNix.PortalGenius.ArcGIS.Domain;
using gardaNix.PortalGenius.Web;

namespace gardaNix.PortalGenius.ArcGIS.Authentication
{
	public class TokenGenerator
	{
		private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		private readonly Uri _portalUrl;
		private readonly string _appId;

		public TokenGenerator(Uri portalUrl) {
			_portalUrl = portalUrl;		
		}

		/// <summary>
		/// Only the OAuth2 refresh and revoke calls use the app id; the public constructor leaves
		/// it unset.
		/// </summary>
		internal TokenGenerator(string appId, Uri portalUrl)
		{
			_appId = appId;
			_portalUrl = portalUrl;
		}

		public ArcGISToken CreatePortalAccesToken(string username, SecureString password)
		{
			var arcGISToken = new ArcGISToken();

			var client = new PortalGeniusRestClient(_portalUrl);
			// With client set to referer, the token is issued for this referer. It is built from
			// the portal host alone, whatever path the portal URL has.
			var referer = $"https://{_portalUrl.Host}/arcgis/rest";
			_log.Debug(referer);

			var request = new RestRequest("generateToken");
			request.AddHeader("Content-Type", "application/x-www-form-urlencoded");
			request.AddParameter("client", "referer");
			request.AddParameter("ip", string.Empty);
			request.AddParameter("referer", referer);
			// The generateToken expiration is given in minutes, so the token is asked to last 60
			// minutes.
			request.AddParameter("expiration", 60);
			request.AddParameter("f", "json");
			request.AddParameter("username", username);
			request.AddParameter("password", password.ToUnsecureString(true, false));

			var responseArcGIS = client.Post(request);
			_log.Debug(responseArcGIS.ResponseUri);

			var responseContent = responseArcGIS.Content;
			_log.Info($"retrieve new access token");
			try
			{
				//check for error
				var jsonErrorResult = JsonConvert.DeserializeObject<ErrorJsonResponse>(responseContent);
				// A null parse, for example from an empty body, is treated as a disconnected
				// portal. Parsing still continues below, so any token found is kept alongside the
				// message.
				if (jsonErrorResult == null)
				{
					arcGISToken.ErrorMessage = CreateErrorMessage();
				}
				if (jsonErrorResult?.Error != null)
				{
					_log.Error(jsonErrorResult.Error.Message);
					arcGISToken.ErrorMessage = jsonErrorResult.Error.Message;
				}


				// The same body is parsed again as a token reply. After an error reply this
				// normally yields no token, while ErrorMessage carries the server's text.
				var jsonResult = JsonConvert.DeserializeObject<AccessTokenResponse>(responseContent);
				if (jsonResult != null)
				{
					arcGISToken.AccessToken = jsonResult.AccessToken;
				}
			}
			catch (Exception exception)
			{
				// Malformed JSON lands here and replaces any message set above with the generic
				// one.
				arcGISToken.ErrorMessage = CreateErrorMessage();
				_log.Error($"error getting new access token from url: {responseArcGIS.ResponseUri}, {exception}");
			}
			return arcGISToken;
		}

		private string CreateErrorMessage()
		{
			var message = "unable to login to portal, possible cause: disconnected portal";
			_log.Error(message);
			return message;
		}

		internal string RefreshOAuth2AccessToken(string refreshToken)
		{
			// Interpolating a Uri ending in a slash gives a double slash. For example, a portal at
			// host/portal/ becomes host/portal//oauth2/token, which the replace collapses to
			// host/portal/oauth2/token.
			var url = $@"{_portalUrl}/oauth2/token";
			if(url.Contains( "//oauth2"))
			{
				url = url.Replace("//oauth2", "/oauth2");
			}
			_log.Debug(url);
			using (var wb = new PortalGeniusWebClient())
			{
				var data = new NameValueCollection {{"client_id", _appId}, {"refresh_token", refreshToken}, {"grant_type", "refresh_token"}};
				// f=json is added to the form unless the URL already carries it.
				if (!url.Contains("f=json"))
				{
					data.Add("f", "json");
				}
				_log.Info($"retrieve new access token");
				try
				{
					var response = wb.UploadValues(url, data);
					var responseString = Encoding.UTF8.GetString(response);

					//check for error
					var jsonErrorResult = JsonConvert.DeserializeObject<ErrorJsonResponse>(responseString);
					if (jsonErrorResult.Error != null)
					{
						_log.Error(jsonErrorResult.Error.Message);
						// A server error reply and any exception both end in null, so callers
						// cannot tell them apart.
						return null;
					}

					var jsonResult = JsonConvert.DeserializeObject<OAuthAccessTokenResponse>(responseString);

					return jsonResult.AccessToken;
				}
				catch (Exception exception)
				{
					_log.Error($"error getting new access token from url: {url}, {exception}");
				}
				return null;


			}
		}

		internal void RevokeRefreshToken(string refreshToken)
		{
			var url = $@"{_portalUrl}/oauth2/revokeToken";
			if (url.Contains("//oauth2"))
			{
				url = url.Replace("//oauth2", "/oauth2");
			}
			_log.Debug(url);
			using (var wb = new PortalGeniusWebClient())
			{
				// The refresh token is sent as auth_token with a refresh_token hint. The reply is
				// only logged, and nothing reports success or failure to the caller.
				var data = new NameValueCollection { { "client_id", _appId }, { "auth_token", refreshToken }, { "token_type_hint", "refresh_token" } };
				if (!url.Contains("f=json"))
				{
					data.Add("f", "json");
				}
				_log.Info($"revoke refresh token");
				try
				{
					var response = wb.UploadValues(url, data);
					var responseString = Encoding.UTF8.GetString(response);
					_log.Debug(responseString);

				}
				catch (Exception exception)
				{
					_log.Error($"error revoke refresh token from url: {url}, {exception}");
				}

			}
		}

		internal string CreateServerAccessToken(Uri serviceUri, string portalToken)
		{
			var arcGISToken = new ArcGISToken();

			var client = new PortalGeniusRestClient(_portalUrl);
			var referer = $"https://{_portalUrl.Host}/arcgis/rest";
			_log.Debug(referer);

			var request = new RestRequest("generateToken");
			request.AddHeader("Content-Type", "application/x-www-form-urlencoded");
			request.AddParameter("referer", referer);
			request.AddParameter("expiration", 60);
			request.AddParameter("f", "json");
			// The target server URL and the portal token are exchanged for a server token. The
			// reply is handled as in the portal login, but only the token string leaves the
			// method; the error message stays on the local object.
			request.AddParameter("serverUrl", serviceUri);
			request.AddParameter("token", portalToken);

			var responseArcGIS = client.Post(request);
			_log.Debug(responseArcGIS.ResponseUri);

			var responseContent = responseArcGIS.Content;
			_log.Info($"retrieve new server access token");
			try
			{
				//check for error
				var jsonErrorResult = JsonConvert.DeserializeObject<ErrorJsonResponse>(responseContent);
				if (jsonErrorResult == null)
				{
					arcGISToken.ErrorMessage = CreateErrorMessage();
				}
				if (jsonErrorResult?.Error != null)
				{
					_log.Error(jsonErrorResult.Error.Message);
					arcGISToken.ErrorMessage = jsonErrorResult.Error.Message;
				}


				var jsonResult = JsonConvert.DeserializeObject<AccessTokenResponse>(responseContent);
				if (jsonResult != null)
				{
					arcGISToken.AccessToken = jsonResult.AccessToken;
				}
			}
			catch (Exception exception)
			{
				arcGISToken.ErrorMessage = CreateErrorMessage();
				_log.Error($"error getting new access token from url: {responseArcGIS.ResponseUri}, {exception}");
			}
			return arcGISToken.AccessToken;
		}
	}
}
