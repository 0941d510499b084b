// Local stand-in for the ArcGIS portal (Online and Enterprise) / ArcGIS Server REST API and the vendor's administration
// service, for tests; not the real thing. An in-process HTTPS server on 127.0.0.1:443 (service URLs drop their port) with a
// self-signed certificate made at start; every answer is computed from the data folder it is started with (PortalData.cs).
// Routing is on Host + path:
//   https://localhost/<webadaptor>/sharing/rest/...        Enterprise portal   (PortalRest.cs)
//   https://<org>.maps.arcgis.com/sharing/rest/...          ArcGIS Online org   (PortalRest.cs)
//   https://<host>/<portal path>/portaladmin                Enterprise portal admin (version)
//   any service url in the data (+ /layers, /<id>, /<id>/query, /<id>/queryAttachments; /rest/admin/services/.../WebHooks;
//   WMS/WFS ?request=GetCapabilities)                       ArcGIS Server       (ServerRest.cs)
//   https://www.portal-vendor.example/Administration/API/PortalGenius/releases/latest?component=...   vendor (ServerRest.cs)
// Use from a test:
//   using var server = PortalStandIn.Start(dataFolder);
//   ServicePointManager.ServerCertificateValidationCallback = server.ValidateCertificate;
// The host names in HostNames must resolve to 127.0.0.1 (stubs/ArcGISPortal/hosts.sh adds them to /etc/hosts).
using System.Collections.Concurrent;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace PortalGenius.StandIns
{
    public sealed partial class PortalStandIn : IDisposable
    {
        internal const string VendorHost = "www.portal-vendor.example";

        private readonly Data _data;
        private readonly WebApplication _app;
        private readonly ConcurrentDictionary<string, IssuedToken> _tokens = new();
        private readonly ConcurrentDictionary<string, bool> _revokedRefreshTokens = new();

        private PortalStandIn(string dataFolder, int port)
        {
            _data = Data.Load(dataFolder);

            var names = new List<string> { "localhost", "*.maps.arcgis.com", VendorHost };
            names.AddRange(_data.Portals.Select(x => x.Host));
            names.AddRange(_data.Services.Select(x => x.Host));
            HostNames = names.Where(x => x != "localhost" && !x.StartsWith("*")).Distinct().ToList();
            Certificate = CreateCertificate(names.Distinct().ToList());

            var builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.ClearProviders();
            builder.WebHost.UseKestrelHttpsConfiguration();
            builder.WebHost.ConfigureKestrel(options =>
                options.Listen(IPAddress.Loopback, port, listen => listen.UseHttps(Certificate)));
            _app = builder.Build();
            _app.Run(HandleAsync);
        }

        /// <summary>The self-signed certificate the server presents for every host name it serves.</summary>
        public X509Certificate2 Certificate { get; }

        /// <summary>Host names other than localhost that must resolve to 127.0.0.1 (Online orgs, service hosts, the vendor).</summary>
        public IReadOnlyList<string> HostNames { get; }

        /// <summary>Every request received, as "METHOD https://host/path?query", oldest first.</summary>
        public ConcurrentQueue<string> Requests { get; } = new();

        /// <summary>Starts the server on 127.0.0.1 (port 443 unless given) and returns once it listens.</summary>
        public static PortalStandIn Start(string dataFolder, int port = 443)
        {
            var server = new PortalStandIn(dataFolder, port);
            server._app.StartAsync().GetAwaiter().GetResult();
            return server;
        }

        /// <summary>A RemoteCertificateValidationCallback that trusts this server's certificate and nothing else.</summary>
        public bool ValidateCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors) =>
            certificate != null && certificate.GetCertHashString() == Certificate.GetCertHashString();

        public void Dispose()
        {
            _app.StopAsync().GetAwaiter().GetResult();
            ((IDisposable)_app).Dispose();
            Certificate.Dispose();
        }

        private static X509Certificate2 CreateCertificate(List<string> names)
        {
            using var key = RSA.Create(2048);
            var request = new CertificateRequest("CN=ArcGIS portal stand-in", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            var alternativeNames = new SubjectAlternativeNameBuilder();
            alternativeNames.AddIpAddress(IPAddress.Loopback);
            foreach (var name in names)
            {
                if (IPAddress.TryParse(name, out var address)) alternativeNames.AddIpAddress(address);
                else alternativeNames.AddDnsName(name);
            }
            request.CertificateExtensions.Add(alternativeNames.Build());
            request.CertificateExtensions.Add(new X509BasicConstraintsExtension(false, false, 0, false));
            request.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.DigitalSignature | X509KeyUsageFlags.KeyEncipherment, false));
            request.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection { new Oid("1.3.6.1.5.5.7.3.1") }, false));

            using var certificate = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(1));
            // Through PFX so the private key is usable by the TLS stack on every platform.
            return X509CertificateLoader.LoadPkcs12(certificate.Export(X509ContentType.Pfx), null);
        }

        private async Task HandleAsync(HttpContext context)
        {
            var form = context.Request.HasFormContentType ? await context.Request.ReadFormAsync() : null;
            var call = new Call
            {
                Method = context.Request.Method,
                Host = Data.NormaliseHost(context.Request.Host.Host),
                // "https://host//sharing/rest/..." (Online from the UI) is the same path with one slash.
                Path = Regex.Replace(context.Request.Path.Value ?? "/", "/{2,}", "/").TrimEnd('/'),
                Query = context.Request.Query,
                Form = form
            };
            Requests.Enqueue($"{call.Method} https://{context.Request.Host}{context.Request.Path}{context.Request.QueryString}");

            Reply reply;
            try
            {
                reply = Route(call);
            }
            catch (Exception ex)
            {
                reply = Reply.Error(500, "Stand-in failed: " + ex.Message);
            }

            context.Response.StatusCode = reply.Status;
            context.Response.ContentType = reply.ContentType;
            await context.Response.WriteAsync(reply.Body, Encoding.UTF8);
        }

        private Reply Route(Call call)
        {
            if (call.Host == VendorHost) return Vendor(call);

            foreach (var portal in _data.Portals.Where(x => x.Host == call.Host))
            {
                var rest = After(call.Path, portal.RootPath + "/sharing/rest");
                if (rest != null) return Portal(portal, rest, call);
                if (After(call.Path, portal.RootPath + "/portaladmin") == "") return PortalAdmin(portal, call);
            }

            // Online sign-in from the UI posts to https://<org host>/oauth2/token.
            var oauth = After(call.Path, "/oauth2");
            var hostPortal = _data.Portals.Where(x => x.Host == call.Host).OrderBy(x => x.RootPath.Length).FirstOrDefault();
            if (oauth != null && hostPortal != null) return Portal(hostPortal, "oauth2/" + oauth, call);

            return Server(call);
        }

        /// <summary>The rest of path below prefix ("" for the prefix itself), or null when path is not below it.</summary>
        internal static string After(string path, string prefix)
        {
            if (path.Equals(prefix, StringComparison.OrdinalIgnoreCase)) return "";
            if (path.StartsWith(prefix + "/", StringComparison.OrdinalIgnoreCase)) return path.Substring(prefix.Length + 1);
            return null;
        }

        #region tokens

        internal sealed record IssuedToken(PortalSite Portal, JsonObject User, DateTime ExpiresUtc);

        private string Issue(PortalSite portal, JsonObject user, int minutes, out long expiresMs)
        {
            var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(32)).ToLowerInvariant();
            var expires = DateTime.UtcNow.AddMinutes(minutes);
            _tokens[token] = new IssuedToken(portal, user, expires);
            expiresMs = new DateTimeOffset(expires).ToUnixTimeMilliseconds();
            return token;
        }

        /// <summary>The token's record when it was issued here and has not expired; null otherwise.</summary>
        private IssuedToken Check(string token) =>
            !string.IsNullOrEmpty(token) && _tokens.TryGetValue(token, out var issued) && issued.ExpiresUtc > DateTime.UtcNow
                ? issued
                : null;

        #endregion

        internal sealed class Call
        {
            public string Method;
            public string Host;
            public string Path;
            public IQueryCollection Query;
            public IFormCollection Form;

            /// <summary>A query or form parameter; "" when sent empty, null when absent.</summary>
            public string this[string name]
            {
                get
                {
                    if (Query.TryGetValue(name, out var value)) return value.ToString();
                    if (Form != null && Form.TryGetValue(name, out value)) return value.ToString();
                    return null;
                }
            }

            public int Int(string name, int fallback) => int.TryParse(this[name], out var value) ? value : fallback;
        }

        internal sealed record Reply(int Status, string ContentType, string Body)
        {
            public static Reply Json(JsonNode json, int status = 200) =>
                new(status, "application/json; charset=utf-8", json?.ToJsonString() ?? "null");

            public static Reply Raw(string json) => new(200, "application/json; charset=utf-8", json);

            public static Reply Xml(string xml) => new(200, "text/xml; charset=utf-8", xml);

            /// <summary>The ArcGIS error object: {"error":{"code":..,"message":..,"details":[..]}}, sent with HTTP 200 like the portal does for f=json.</summary>
            public static Reply Error(int code, string message, params string[] details) =>
                Json(new JsonObject
                {
                    ["error"] = new JsonObject
                    {
                        ["code"] = code,
                        ["message"] = message,
                        ["details"] = new JsonArray(details.Select(x => (JsonNode)x).ToArray())
                    }
                });

            public static Reply NotFound(string what) => new(404, "text/plain; charset=utf-8", "Not found: " + what);
        }
    }
}
