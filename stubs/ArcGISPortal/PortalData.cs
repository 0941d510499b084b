// Local stand-in for the ArcGIS portal / ArcGIS Server REST API and the vendor's administration service, for tests (not the real thing):
// the data folder it answers from. Layout (see tests/data/portal/README.md):
//   portals/<any>/portal.json          one portal: url, self, portalAdmin, roles, categorySchema, servers, licenseTypes,
//                                      users (+ password, refreshToken, folders), groups (+ members, items), relationships
//   portals/<any>/items/<id>.json      an item as the portal describes it; <id>.data.json its data, served as stored
//   services/<any>.json                one service: url, secured, service, layers/tables (+ recordCount, attachments), webhooks
//   releases.json                      the vendor's releases: [{component, versionNumber{major,minor,build}, preRelease, releaseDate}]
using System.Text.Json.Nodes;

namespace PortalGenius.StandIns
{
    internal sealed class PortalSite
    {
        public string Host;
        public string RootPath;
        public string Id;
        public JsonObject Json;
        public JsonObject Self;
        public List<JsonObject> Users = new();
        public List<JsonObject> Groups = new();
        public List<JsonObject> Items = new();
        public Dictionary<string, string> ItemData = new(StringComparer.OrdinalIgnoreCase);
        public List<(string From, string Type, string To)> Relationships = new();

        public JsonObject FindUser(string username) =>
            Users.FirstOrDefault(x => string.Equals(Data.Str(x, "username"), username, StringComparison.OrdinalIgnoreCase));

        public JsonObject FindGroup(string id) =>
            Groups.FirstOrDefault(x => string.Equals(Data.Str(x, "id"), id, StringComparison.OrdinalIgnoreCase));

        public JsonObject FindItem(string id) =>
            Items.FirstOrDefault(x => string.Equals(Data.Str(x, "id"), id, StringComparison.OrdinalIgnoreCase));
    }

    internal sealed class ServiceSite
    {
        public string Url;
        public string Host;
        public string Path;
        public bool Secured;
        public JsonObject Json;

        /// <summary>"wmsserver", "wfsserver", "featureserver", "mapserver", "sceneserver"...: the last segment of the url.</summary>
        public string Kind => Path.Substring(Path.LastIndexOf('/') + 1).ToLowerInvariant();

        public IEnumerable<JsonObject> Layers => Data.Objects(Json["layers"]);

        public IEnumerable<JsonObject> Tables => Data.Objects(Json["tables"]);
    }

    internal sealed class Data
    {
        public List<PortalSite> Portals = new();
        public List<ServiceSite> Services = new();
        public List<JsonObject> Releases = new();

        public static Data Load(string folder)
        {
            if (!Directory.Exists(folder)) throw new DirectoryNotFoundException(folder);

            var data = new Data();
            var portals = Path.Combine(folder, "portals");
            if (Directory.Exists(portals))
            {
                foreach (var dir in Directory.GetDirectories(portals).OrderBy(x => x, StringComparer.Ordinal))
                {
                    var file = Path.Combine(dir, "portal.json");
                    if (File.Exists(file)) data.Portals.Add(LoadPortal(dir, file));
                }
            }

            var services = Path.Combine(folder, "services");
            if (Directory.Exists(services))
            {
                foreach (var file in Directory.GetFiles(services, "*.json").OrderBy(x => x, StringComparer.Ordinal))
                {
                    var json = ReadObject(file);
                    var url = new Uri(Str(json, "url") ?? throw new InvalidDataException(file + ": no url"));
                    data.Services.Add(new ServiceSite
                    {
                        Url = url.AbsoluteUri,
                        Host = NormaliseHost(url.Host),
                        Path = url.AbsolutePath.TrimEnd('/'),
                        Secured = json["secured"]?.GetValue<bool>() ?? true,
                        Json = json
                    });
                }
            }

            var releases = Path.Combine(folder, "releases.json");
            if (File.Exists(releases)) data.Releases = Objects(JsonNode.Parse(File.ReadAllText(releases))).ToList();

            return data;
        }

        private static PortalSite LoadPortal(string dir, string file)
        {
            var json = ReadObject(file);
            var url = new Uri(Str(json, "url") ?? throw new InvalidDataException(file + ": no url"));
            var self = json["self"] as JsonObject ?? throw new InvalidDataException(file + ": no self");
            var portal = new PortalSite
            {
                Host = NormaliseHost(url.Host),
                RootPath = url.AbsolutePath.TrimEnd('/'),
                Id = Str(self, "id"),
                Json = json,
                Self = self,
                Users = Objects(json["users"]).ToList(),
                Groups = Objects(json["groups"]).ToList()
            };
            foreach (var relationship in Objects(json["relationships"]))
                portal.Relationships.Add((Str(relationship, "from"), Str(relationship, "type"), Str(relationship, "to")));

            var items = Path.Combine(dir, "items");
            if (Directory.Exists(items))
            {
                foreach (var itemFile in Directory.GetFiles(items, "*.json").Where(x => !x.EndsWith(".data.json", StringComparison.OrdinalIgnoreCase)))
                {
                    var item = ReadObject(itemFile);
                    portal.Items.Add(item);
                    var dataFile = Path.Combine(items, Path.GetFileNameWithoutExtension(itemFile) + ".data.json");
                    if (File.Exists(dataFile)) portal.ItemData[Str(item, "id")] = File.ReadAllText(dataFile);
                }
            }
            // Oldest first, so search pages are stable.
            portal.Items = portal.Items.OrderBy(x => Long(x, "created")).ThenBy(x => Str(x, "id"), StringComparer.Ordinal).ToList();

            return portal;
        }

        private static JsonObject ReadObject(string file) =>
            JsonNode.Parse(File.ReadAllText(file)) as JsonObject ?? throw new InvalidDataException(file + ": not a JSON object");

        /// <summary>127.0.0.1 and localhost are the same machine, so they are the same host here.</summary>
        public static string NormaliseHost(string host)
        {
            host = host.ToLowerInvariant();
            return host == "127.0.0.1" ? "localhost" : host;
        }

        public static IEnumerable<JsonObject> Objects(JsonNode node) =>
            node is JsonArray array ? array.OfType<JsonObject>() : Enumerable.Empty<JsonObject>();

        public static JsonNode Get(JsonObject json, string name)
        {
            if (json == null) return null;
            if (json.TryGetPropertyValue(name, out var value)) return value;
            foreach (var pair in json)
                if (string.Equals(pair.Key, name, StringComparison.OrdinalIgnoreCase)) return pair.Value;
            return null;
        }

        public static string Str(JsonObject json, string name)
        {
            var value = Get(json, name) as JsonValue;
            return value == null ? null : value.TryGetValue<string>(out var s) ? s : value.ToJsonString();
        }

        public static long Long(JsonObject json, string name)
        {
            var value = Get(json, name) as JsonValue;
            if (value == null) return 0;
            if (value.TryGetValue<long>(out var l)) return l;
            if (value.TryGetValue<double>(out var d)) return (long)d;
            return long.TryParse(value.ToString(), out l) ? l : 0;
        }

        /// <summary>A copy without the keys that only the stand-in reads (passwords, memberships, counts...).</summary>
        public static JsonObject Without(JsonObject json, params string[] names)
        {
            var copy = (JsonObject)json.DeepClone();
            foreach (var name in names) copy.Remove(name);
            return copy;
        }
    }
}
