/*
 * Supplies portal and per-server access tokens and renews them when they are old. Portal tokens
 * and their creation times are cached statically per portal host, so all instances for the same
 * host share them. Server tokens are cached per instance. GetServerToken first gets a current
 * portal token through GetToken and then uses it to request the server token.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using log4net;

namespace gardaNix.PortalGenius.ArcGIS.Authentication
{
	public class TokenInformation
	{
		private readonly string _portalHost;
		private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		private static readonly Dictionary<string, DateTime> _tokenGeneratedDateTimes = new Dictionary<string, DateTime>();
		private readonly TokenGenerator _tokenGenerator;
		private readonly string _refreshToken;
		private string _accessToken;
		private readonly Dictionary<string, string> _serverAccesTokens = new Dictionary<string, string>();
		private readonly Dictionary<string, DateTime> _serverTokenGeneratedDateTimes = new Dictionary<string, DateTime>();
		private static readonly Dictionary<string, string> _accessTokens = new Dictionary<string, string>();
		private static readonly object _tokenUpdateLock = new object();

		public TokenInformation(string refreshToken, string accessToken, Uri portalUrl)
		{
			_portalHost = portalUrl?.Host;
			_refreshToken = refreshToken;
			_accessToken = accessToken;
			_tokenGenerator = new TokenGenerator("YOUR_APP_ID", portalUrl);
			// A token already cached for this host takes precedence over the one passed in.
			if (_portalHost != null && _accessTokens.ContainsKey(_portalHost))
			{
				_accessToken = _accessTokens[_portalHost];
			}
		}

		public string GetToken()
		{
			if (string.IsNullOrEmpty(_refreshToken))
			{
				_log.Debug("no refresh token given, so access token can't be renewed");
				return _accessToken;
			}
			if (GetTokenIsNotExpired())
			{
				return _accessToken;
			}
			// The lock is shared by all instances, as the dictionaries it guards are.
			lock (_tokenUpdateLock)
			{
				// If the refresh fails, this instance's token becomes null and is returned, while
				// the shared cache keeps the previous token and its time.
				_accessToken = _tokenGenerator.RefreshOAuth2AccessToken(_refreshToken);
				if (_accessToken != null)
				{
					if (_accessTokens.ContainsKey(_portalHost))
					{
						_accessTokens[_portalHost] = _accessToken;
						_tokenGeneratedDateTimes[_portalHost] = DateTime.Now;
					}
					else
					{
						_accessTokens.Add(_portalHost, _accessToken);
						_tokenGeneratedDateTimes.Add(_portalHost, DateTime.Now);
					}
					_log.Info("access token is renewed");
				}
			}
			return _accessToken;
		}

		private bool GetTokenIsNotExpired()
		{
			// With no recorded time for the host, the age is measured from DateTime.MinValue. That
			// makes the first call with a refresh token always refresh.
			var tokenGeneratedDateTime = DateTime.MinValue;
			if(_tokenGeneratedDateTimes.ContainsKey(_portalHost))
			{
				tokenGeneratedDateTime = _tokenGeneratedDateTimes[_portalHost];
			}
			// Example: a token made 40 minutes ago is reused and the log shows 60 minutes left. At
			// 100 minutes or more it counts as expired.
			var tokenAgeInMinutes = (DateTime.Now - tokenGeneratedDateTime).TotalMinutes;
			_log.Debug($"time till renew access token: {100d - tokenAgeInMinutes}");
			return tokenAgeInMinutes < 100d;
		}

		public string GetServerToken(Uri serviceUri)
		{
			var currentToken = GetToken();
			// A server token is kept per server (scheme, host and port) and is regenerated when the
			// portal token has expired, none exists yet or its 60 minutes have passed.
			var server = serviceUri.GetLeftPart(UriPartial.Authority);
			lock (_tokenUpdateLock)
			{
				// The null test runs before the timestamp lookup, so a server seen for the first
				// time never reads a missing key. A null token stored after a failed request is
				// requested again on the next call.
				if (!GetTokenIsNotExpired() || _serverAccesTokens.GetValueOrDefault(server) == null
					|| (DateTime.Now - _serverTokenGeneratedDateTimes[server]).TotalMinutes >= 60d)
				{
					_serverAccesTokens[server] = _tokenGenerator.CreateServerAccessToken(serviceUri, currentToken);
					_serverTokenGeneratedDateTimes[server] = DateTime.Now;
				}
				return _serverAccesTokens[server];
			}
		}
	}
}
