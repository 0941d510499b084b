// Local stand-in for the ArcGIS portal / ArcGIS Server REST API and the vendor's administration service, for tests (not the real thing):
// the portal's sharing/rest calls (tokens, portals/self, roles, categorySchema, servers, search, community users and groups,
// user and group content, items, item data, related items) and portaladmin. Without a token a call is anonymous and sees public
// content only; a token must be one this portal issued and not expired (else error 498). Signed-in users see public and
// organisation content, what is shared with their groups and their own; org_admin sees everything.
using System.Text.Json.Nodes;

namespace PortalGenius.StandIns
{
    public sealed partial class PortalStandIn
    {
        private const string NoPermission = "You do not have permissions to access this resource or perform this operation.";
        private static readonly string[] _userOnlyKeys = { "password", "refreshToken", "folders" };
        private static readonly string[] _groupOnlyKeys = { "members", "items" };

        private Reply Portal(PortalSite portal, string rest, Call call)
        {
            var s = rest.Split('/', StringSplitOptions.RemoveEmptyEntries);
            if (Is(s, "generateToken")) return GenerateToken(portal, call);
            if (s.Length == 2 && Same(s[0], "oauth2")) return OAuth(portal, s[1], call);
            // Attachment queries of services arrive under the portal path (the program sends them through its portal client).
            if (s.Length > 0 && Same(s[^1], "queryAttachments")) return AttachmentsUnderPortal(rest, call);

            JsonObject user = null;
            var token = call["token"];
            if (!string.IsNullOrEmpty(token))
            {
                var issued = Check(token);
                if (issued == null || issued.Portal != portal) return Reply.Error(498, "Invalid token.");
                user = issued.User;
            }

            if (s.Length >= 2 && Same(s[0], "portals") && !Same(s[1], "self") && !Same(s[1], portal.Id))
                return Reply.Error(400, "Portal not found.");
            if (Is(s, "portals", "*")) return PortalSelf(portal, user);
            if (Is(s, "portals", "*", "roles"))
                return user == null ? Reply.Error(403, NoPermission) : Reply.Json(Page(Data.Objects(portal.Json["roles"]).Select(Copy).ToList(), call, "roles"));
            if (Is(s, "portals", "*", "categorySchema"))
                return Reply.Json(new JsonObject { ["categorySchema"] = portal.Json["categorySchema"]?.DeepClone() ?? new JsonArray() });
            if (Is(s, "portals", "*", "servers"))
                return user == null ? Reply.Error(403, NoPermission) : Reply.Json(new JsonObject { ["servers"] = portal.Json["servers"]?.DeepClone() ?? new JsonArray() });

            if (Is(s, "search"))
                return Search(portal, call, portal.Items.Where(x => CanSeeItem(portal, x, user)).Select(Copy));
            if (Is(s, "community", "users"))
                return Search(portal, call, portal.Users.Where(x => CanSeeUser(x, user)).Select(x => UserJson(portal, x, user, false)));
            if (Is(s, "community", "groups"))
                return Search(portal, call, portal.Groups.Where(x => CanSeeGroup(x, user)).Select(x => Data.Without(x, _groupOnlyKeys)));

            if (Is(s, "community", "users", "*") || Is(s, "community", "users", "*", "userLicenseType") || Is(s, "content", "users", "*")
                || Is(s, "content", "users", "*", "*"))
                return UserCall(portal, s, call, user);
            if (Is(s, "community", "groups", "*") || Is(s, "community", "groups", "*", "userList") || Is(s, "content", "groups", "*"))
                return GroupCall(portal, s, call, user);
            if (Is(s, "content", "items", "*") || Is(s, "content", "items", "*", "data") || Is(s, "content", "items", "*", "relatedItems"))
                return ItemCall(portal, s, call, user);

            return Reply.Error(400, "Invalid URL");
        }

        private Reply GenerateToken(PortalSite portal, Call call)
        {
            var minutes = Math.Clamp(call.Int("expiration", 60), 1, 20160);
            long expires;

            // A token for a server (serverUrl) is exchanged for a live token of this portal.
            if (!string.IsNullOrEmpty(call["serverUrl"]) && !string.IsNullOrEmpty(call["token"]))
            {
                var issued = Check(call["token"]);
                if (issued == null || issued.Portal != portal) return Reply.Error(498, "Invalid token.");
                var serverToken = Issue(portal, issued.User, minutes, out expires);
                return Reply.Json(new JsonObject { ["token"] = serverToken, ["expires"] = expires, ["ssl"] = true });
            }

            var user = portal.FindUser(call["username"] ?? "");
            if (user == null || call["password"] == null || Data.Str(user, "password") != call["password"])
                return Reply.Error(400, "Unable to generate token.", "Invalid username or password.");

            var token = Issue(portal, user, minutes, out expires);
            return Reply.Json(new JsonObject { ["token"] = token, ["expires"] = expires, ["ssl"] = true });
        }

        private Reply OAuth(PortalSite portal, string operation, Call call)
        {
            if (string.IsNullOrEmpty(call["client_id"])) return OAuthError(400, "invalid_request", "client_id not specified");

            if (Same(operation, "token"))
            {
                // Only the refresh_token grant is served here, while the portal also answers other
                // grants such as authorization_code and client_credentials.
                if (!Same(call["grant_type"], "refresh_token")) return OAuthError(400, "unsupported_grant_type", "Invalid grant_type");
                var refreshToken = call["refresh_token"];
                var user = string.IsNullOrEmpty(refreshToken) || _revokedRefreshTokens.ContainsKey(refreshToken)
                    ? null
                    : portal.Users.FirstOrDefault(x => Data.Str(x, "refreshToken") == refreshToken);
                if (user == null) return OAuthError(498, "invalid_request", "Invalid refresh_token");

                var token = Issue(portal, user, 120, out _);
                return Reply.Json(new JsonObject { ["access_token"] = token, ["expires_in"] = 7200, ["username"] = Data.Str(user, "username") });
            }

            if (Same(operation, "revokeToken"))
            {
                var refreshToken = call["auth_token"];
                if (string.IsNullOrEmpty(refreshToken) || portal.Users.All(x => Data.Str(x, "refreshToken") != refreshToken))
                    return OAuthError(400, "invalid_request", "Invalid token");
                _revokedRefreshTokens[refreshToken] = true;
                return Reply.Json(new JsonObject { ["success"] = true });
            }

            return Reply.Error(400, "Invalid URL");
        }

        private static Reply OAuthError(int code, string error, string description) =>
            Reply.Json(new JsonObject
            {
                ["error"] = new JsonObject
                {
                    ["code"] = code,
                    ["error"] = error,
                    ["error_description"] = description,
                    ["message"] = description,
                    ["details"] = new JsonArray()
                }
            });

        private Reply PortalAdmin(PortalSite portal, Call call)
        {
            var token = call["token"];
            if (string.IsNullOrEmpty(token)) return Reply.Error(499, "Token Required");
            var issued = Check(token);
            if (issued == null || issued.Portal != portal) return Reply.Error(498, "Invalid token.");
            if (!IsAdmin(issued.User)) return Reply.Error(403, NoPermission);
            // The call's path is read only for the not-found message, so every portaladmin
            // resource gets this same stored object, unlike the portal, where each admin resource
            // answers with its own content.
            if (portal.Json["portalAdmin"] is not JsonObject admin) return Reply.NotFound(call.Host + call.Path);
            return Reply.Json(admin.DeepClone());
        }

        private static Reply PortalSelf(PortalSite portal, JsonObject user)
        {
            var self = Copy(portal.Self);
            if (user != null) self["user"] = UserJson(portal, user, user, false);
            return Reply.Json(self);
        }

        private static Reply Search(PortalSite portal, Call call, IEnumerable<JsonObject> candidates)
        {
            Func<JsonObject, bool> match;
            try
            {
                match = SearchQuery.Parse(call["q"], portal.Id);
            }
            catch (FormatException ex)
            {
                return Reply.Error(400, "Unable to parse query.", ex.Message);
            }

            var page = Page(candidates.Where(match).ToList(), call, "results");
            page["query"] = call["q"] ?? "";
            return Reply.Json(page);
        }

        /// <summary>One page of list: start is 1-based, num at most 100; nextStart is -1 on the last page.</summary>
        private static JsonObject Page(IList<JsonObject> list, Call call, string key)
        {
            var start = Math.Max(1, call.Int("start", 1));
            var num = Math.Clamp(call.Int("num", 10), 1, 100);
            var page = list.Skip(start - 1).Take(num).Select(x => (JsonNode)x).ToArray();
            return new JsonObject
            {
                ["total"] = list.Count,
                ["start"] = start,
                ["num"] = num,
                ["nextStart"] = start - 1 + num < list.Count ? start + num : -1,
                [key] = new JsonArray(page)
            };
        }

        private static Reply UserCall(PortalSite portal, string[] s, Call call, JsonObject caller)
        {
            var user = portal.FindUser(s[2]);
            if (user == null) return Reply.Error(400, "User not found.");
            var isSelfOrAdmin = IsAdmin(caller) || Same(Data.Str(caller, "username"), Data.Str(user, "username"));

            if (Same(s[0], "community"))
            {
                if (!CanSeeUser(user, caller)) return Reply.Error(403, NoPermission);
                if (s.Length == 3) return Reply.Json(UserJson(portal, user, caller, isSelfOrAdmin));

                if (!isSelfOrAdmin) return Reply.Error(403, NoPermission);
                var licenseTypeId = Data.Str(user, "userLicenseTypeId");
                if (licenseTypeId == null) return Reply.Error(400, "User type not found.");
                var name = Data.Str(portal.Json["licenseTypes"] as JsonObject, licenseTypeId) ?? licenseTypeId;
                return Reply.Json(new JsonObject { ["id"] = licenseTypeId, ["name"] = name });
            }

            // content/users/<name>[/<folder id>]: the user's items (paged) and folders; only the user and admins may look.
            if (!isSelfOrAdmin) return Reply.Error(403, NoPermission);
            var folders = Data.Objects(Data.Get(user, "folders")).ToList();
            JsonObject folder = null;
            if (s.Length == 4)
            {
                folder = folders.FirstOrDefault(x => Same(Data.Str(x, "id"), s[3]));
                if (folder == null) return Reply.Error(400, "Folder not found.");
            }
            var items = portal.Items
                .Where(x => Same(Data.Str(x, "owner"), Data.Str(user, "username")))
                .Where(x => folder == null ? string.IsNullOrEmpty(Data.Str(x, "ownerFolder")) : Same(Data.Str(x, "ownerFolder"), Data.Str(folder, "id")))
                .Select(Copy)
                .ToList();
            var page = Page(items, call, "items");
            page["username"] = Data.Str(user, "username");
            page["currentFolder"] = folder == null ? null : Copy(folder);
            page["folders"] = new JsonArray(folders.Select(x => (JsonNode)Copy(x)).ToArray());
            return Reply.Json(page);
        }

        private static Reply GroupCall(PortalSite portal, string[] s, Call call, JsonObject caller)
        {
            var group = portal.FindGroup(s[2]);
            if (group == null || !CanSeeGroup(group, caller)) return Reply.Error(400, "Group does not exist or is inaccessible.");

            if (Same(s[0], "content"))
            {
                var items = GroupItemIds(group)
                    .Select(portal.FindItem)
                    .Where(x => x != null && CanSeeItem(portal, x, caller))
                    .Select(Copy)
                    .ToList();
                return Reply.Json(Page(items, call, "items"));
            }
            if (s.Length == 3) return Reply.Json(Data.Without(group, _groupOnlyKeys));

            // userList: the members, each with the member type given in the data ("admin" or "member").
            var members = Data.Objects(group["members"]).Select(member =>
            {
                var user = portal.FindUser(Data.Str(member, "username"));
                return new JsonObject
                {
                    ["username"] = Data.Str(member, "username"),
                    ["fullName"] = Data.Str(user, "fullName"),
                    ["thumbnail"] = Data.Str(user, "thumbnail"),
                    ["joined"] = Data.Get(member, "joined")?.DeepClone(),
                    ["memberType"] = Data.Str(member, "memberType")
                };
            }).ToList();
            var page = Page(members, call, "users");
            var owner = portal.FindUser(Data.Str(group, "owner"));
            page["owner"] = new JsonObject { ["username"] = Data.Str(group, "owner"), ["fullName"] = Data.Str(owner, "fullName") };
            return Reply.Json(page);
        }

        private static Reply ItemCall(PortalSite portal, string[] s, Call call, JsonObject caller)
        {
            var item = portal.FindItem(s[2]);
            if (item == null) return Reply.Error(400, "Item does not exist or is inaccessible.");
            if (!CanSeeItem(portal, item, caller)) return Reply.Error(403, NoPermission);

            if (s.Length == 3) return Reply.Json(Copy(item));

            // Item data as stored; an item without data answers with an empty body, as the portal does.
            if (Same(s[3], "data")) return Reply.Raw(portal.ItemData.TryGetValue(Data.Str(item, "id"), out var data) ? data : "");

            var typesParameter = call["relationshipTypes"];
            if (string.IsNullOrEmpty(typesParameter)) return Reply.Error(400, "'relationshipTypes' must be specified.");
            var types = typesParameter.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            var reverse = Same(call["direction"], "reverse");
            var id = Data.Str(item, "id");
            var related = portal.Relationships
                .Where(x => types.Any(t => Same(t, x.Type)))
                .Where(x => Same(reverse ? x.To : x.From, id))
                .Select(x => portal.FindItem(reverse ? x.From : x.To))
                .Where(x => x != null && CanSeeItem(portal, x, caller))
                .Select(x => (JsonNode)Copy(x))
                .ToArray();
            return Reply.Json(new JsonObject { ["total"] = related.Length, ["relatedItems"] = new JsonArray(related) });
        }

        private static JsonObject UserJson(PortalSite portal, JsonObject user, JsonObject caller, bool withGroups)
        {
            var json = Data.Without(user, _userOnlyKeys);
            if (withGroups)
            {
                var username = Data.Str(user, "username");
                json["groups"] = new JsonArray(portal.Groups
                    .Where(x => IsMember(x, username))
                    .Select(x => (JsonNode)Data.Without(x, _groupOnlyKeys))
                    .ToArray());
            }
            return json;
        }

        #region who sees what

        private static bool IsAdmin(JsonObject user) => Same(Data.Str(user, "role"), "org_admin");

        private static bool IsOrgWide(string access) => Same(access, "org") || Same(access, "organization") || Same(access, "account");

        private static IEnumerable<string> GroupItemIds(JsonObject group) =>
            (Data.Get(group, "items") as JsonArray ?? new JsonArray()).Select(x => x?.GetValue<string>()).Where(x => x != null);

        private static bool IsMember(JsonObject group, string username) =>
            Same(Data.Str(group, "owner"), username) || Data.Objects(group["members"]).Any(x => Same(Data.Str(x, "username"), username));

        private static bool CanSeeItem(PortalSite portal, JsonObject item, JsonObject user)
        {
            var access = Data.Str(item, "access");
            if (Same(access, "public")) return true;
            if (user == null) return false;
            var username = Data.Str(user, "username");
            if (IsAdmin(user) || Same(Data.Str(item, "owner"), username) || IsOrgWide(access)) return true;
            var id = Data.Str(item, "id");
            return Same(access, "shared") && portal.Groups.Any(g => IsMember(g, username) && GroupItemIds(g).Any(x => Same(x, id)));
        }

        private static bool CanSeeGroup(JsonObject group, JsonObject user)
        {
            var access = Data.Str(group, "access");
            if (Same(access, "public")) return true;
            if (user == null) return false;
            return IsAdmin(user) || IsOrgWide(access) || IsMember(group, Data.Str(user, "username"));
        }

        private static bool CanSeeUser(JsonObject user, JsonObject caller)
        {
            var access = Data.Str(user, "access");
            if (Same(access, "public")) return true;
            if (caller == null) return false;
            return IsAdmin(caller) || IsOrgWide(access) || Same(Data.Str(user, "username"), Data.Str(caller, "username"));
        }

        #endregion

        private static JsonObject Copy(JsonObject json) => (JsonObject)json.DeepClone();

        private static bool Same(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

        /// <summary>True when the segments match the pattern, case-insensitively; "*" matches any one segment.</summary>
        private static bool Is(string[] segments, params string[] pattern) =>
            segments.Length == pattern.Length && segments.Zip(pattern).All(x => x.Second == "*" || Same(x.First, x.Second));
    }
}
