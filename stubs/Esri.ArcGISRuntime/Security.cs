// Stand-in for Esri ArcGIS Runtime's security types (not served by any registry): only the members PortalGenius uses.
// A sign-in service is not rebuilt here: the manager holds the challenge handler it is given and hands requests to it.
namespace Esri.ArcGISRuntime.Security
{
    public class Credential
    {
        public Uri ServiceUri { get; set; }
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
    }
}
