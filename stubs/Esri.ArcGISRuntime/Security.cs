// Stand-in for Esri ArcGIS Runtime's security types (not served by any registry): only the members PortalGenius uses.
// A sign-in service is not rebuilt here: the manager holds the challenge handler it is given and hands requests to it.
namespace Esri.ArcGISRuntime.Security
{
    public class Credential
    {
        public Uri ServiceUri { get; set; }
    }

    public class TokenCredential : Credential
    {
        public string Token { get; set; }

        public string UserName { get; set; }
    }

    public class OAuthTokenCredential : TokenCredential
    {
        public string RefreshToken { get; set; }
    }

    public class CredentialRequestInfo
    {
        public Uri ServiceUri { get; set; }
    }

    public class ChallengeHandler
    {
        private readonly Func<CredentialRequestInfo, Task<Credential>> _createCredential;

        public ChallengeHandler(Func<CredentialRequestInfo, Task<Credential>> createCredential) => _createCredential = createCredential;

        public Task<Credential> CreateCredentialAsync(CredentialRequestInfo info) => _createCredential(info);
    }

    public class AuthenticationManager
    {
        public static AuthenticationManager Current { get; } = new AuthenticationManager();

        public ChallengeHandler ChallengeHandler { get; set; }

        /// <summary>
        /// The OAuth sign-in (a browser window in the real runtime). No sign-in service is here: it gives no credential.
        /// </summary>
        public Task<Credential> GenerateCredentialAsync(Uri serviceUri) => Task.FromResult<Credential>(null);
    }
}
