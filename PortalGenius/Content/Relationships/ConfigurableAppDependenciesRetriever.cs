/*
 * Turns a configurable app item's JSON data into a list of dependency relationships to web maps,
 * items, groups and external service urls. The public retrieval method parses the item's Data,
 * runs a fixed set of key lookups through the GetDependencies pair and the webmaps array scan, and
 * all of them append to one shared list. It then drops item links whose ids are not 32 characters
 * long and filters what remains. Service urls pass through CheckForIdInUrl, which can turn a url
 * carrying an item id into an item link, and KnownServicesList supplies titles for recognised
 * services. When Data is empty, the app's own Url becomes the single candidate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using gardaNix.PortalGenius.Content.Analysis.Basemaps;
using gardaNix.PortalGenius.Database.Domain;
using gardaNix.PortalGenius.Domain;

namespace gardaNix.PortalGenius.Content.Relationships
{
    internal class ConfigurableAppDependenciesRetriever
    {
        private readonly log4net.ILog _log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Created once per retriever and consulted for every service url, to decide whether a
        /// known description becomes the relationship title.
        /// </summary>
        private readonly KnownServicesList _servicesList;
        /// <summary>
        /// Only its host is used, in CheckIfUrlIsCompleteUrl, to tell whether a url points outside
        /// the portal; a null value skips that check.
        /// </summary>
        private readonly Uri _portalUri;

        public ConfigurableAppDependenciesRetriever(Uri portalUri)
        {
            _servicesList = new KnownServicesList();
            _portalUri = portalUri;
        }

        public List<DatabaseEntityRelationship> RetrieveDependenciesForConfigurableAppApplication(
            DatabaseItem configurableApp)
        {
            _log.Debug("configurable app: " + configurableApp.EntityId + " - " + configurableApp.Title);

            var dependencies = new List<DatabaseEntityRelationship>();

            var content = configurableApp.Data;
            JObject json = null;
            // Empty or null Data leaves json null and falls to the Url-based branch below, while
            // unparsable Data returns an empty list at once.
            if (!string.IsNullOrEmpty(content))
            {
                try
                {
                    json = JObject.Parse(content);
                }
                catch (JsonReaderException e)
                {
                    _log.Error(configurableApp.EntityId + " : " + e.Message);
                    return new List<DatabaseEntityRelationship>();
                }
            }

            if (json != null)
            {
                // Each key is looked up twice, under values and at the root; the titles given for
                // logo and header keys stay unless a known service description replaces them.
                GetDependencies(dependencies, json, "webmap", PortalGeniusEntityRelationshipType.ItemId,
                    configurableApp.EntityId, "");
                GetDependencies(dependencies, json, "url", PortalGeniusEntityRelationshipType.Service,
                    configurableApp.EntityId, "");
                GetDependencies(dependencies, json, "logoURL", PortalGeniusEntityRelationshipType.Service,
                    configurableApp.EntityId, "logo url");
                GetDependencies(dependencies, json, "headerTextURL", PortalGeniusEntityRelationshipType.Service,
                    configurableApp.EntityId, "headertext url");
                GetDependencies(dependencies, json, "headerLinkURL", PortalGeniusEntityRelationshipType.Service,
                    configurableApp.EntityId, "headerlink url");
                GetDependencies(dependencies, json, "id", PortalGeniusEntityRelationshipType.ItemId,
                    configurableApp.EntityId, "");
                GetDependencies(dependencies, json, "group", PortalGeniusEntityRelationshipType.GroupId,
                    configurableApp.EntityId, "");
                GetDependencies(dependencies, json, "folderId", PortalGeniusEntityRelationshipType.FolderId,
                    configurableApp.EntityId, "");

                GetDependenciesInArray(dependencies, json, configurableApp.EntityId);
            }
            else
            {
                var relationship = new DatabaseEntityRelationship()
                {
                    Url = configurableApp.Url?.ToString(),
                    Type = PortalGeniusEntityRelationshipType.Service,
                    FromEntityId = configurableApp.EntityId
                };
                if (configurableApp.Url == null)
                {
                    return new List<DatabaseEntityRelationship>();
                }

                // A url carrying appid, id or webmap may become an item link here; only a url
                // without such a parameter is matched against known services, and every other url
                // is checked against the portal host.
                var foundServiceIdInUrl = CheckForIdInUrl(relationship);
                if (!foundServiceIdInUrl && _servicesList.ContainsService(relationship.Url))
                {
                    relationship.Title = _servicesList.GetServiceDescription(relationship.Url);
                }
                else
                {
                    CheckIfUrlIsCompleteUrl(relationship);
                }
                dependencies.Add(relationship);
            }

            // Runs after all lookups so that every ItemId link, including those taken from urls,
            // must carry a 32-character id.
            CheckIdOfDependencies(dependencies);

            var comparer = new PortalGeniusEntityDependencyComparer();
            // Drops folder links, removes duplicates by the comparer, then keeps service links
            // plus links whose target is set and is not the app itself, so an app never depends on
            // itself.
            return dependencies
                .Where(x => !(x.Type == PortalGeniusEntityRelationshipType.FolderId)).Distinct(comparer)
                .Where(x => x.Type == PortalGeniusEntityRelationshipType.Service || (x.ToEntityId != null && !x.ToEntityId.Equals(configurableApp.EntityId)))
                .ToList();
        }

        /// <summary>
        /// Resets a relationship to Service when its url does not contain the portal host, using a
        /// case-insensitive substring match; a null url or a missing portal uri leaves it
        /// unchanged.
        /// </summary>
        private void CheckIfUrlIsCompleteUrl(DatabaseEntityRelationship dependency)
        {
            if (string.IsNullOrEmpty(dependency.Url) || _portalUri == null)
            {
                return;
            }

            var portalHost = _portalUri.Host.ToLowerInvariant();
            if (!dependency.Url.ToLowerInvariant().Contains(portalHost))
            {
                dependency.Type = PortalGeniusEntityRelationshipType.Service;
            }
        }

        /// <summary>
        /// Collects every webmaps array anywhere under values and adds each element, read as a
        /// string, as an ItemId link; these skip the validity check, so malformed ids are left to
        /// CheckIdOfDependencies.
        /// </summary>
        private void GetDependenciesInArray(List<DatabaseEntityRelationship> result, JObject json, string itemId)
        {
            var webmapToken = json.SelectTokens("$.values..webmaps");

            foreach (var jToken in webmapToken)
            {
                jToken.Children().Select(x => x.Value<string>()).ForEach(x =>
                {
                    result.Add(new DatabaseEntityRelationship()
                        {ToEntityId = x, Type = PortalGeniusEntityRelationshipType.ItemId, FromEntityId = itemId});
                });
            }
        }

        /// <summary>
        /// Removes ItemId links whose id is null or not exactly 32 characters long, the length of a
        /// GUID written without dashes; other link types are untouched.
        /// </summary>
        private void CheckIdOfDependencies(List<DatabaseEntityRelationship> result)
        {
            var wrongIds = result.Where(x => x.Type == PortalGeniusEntityRelationshipType.ItemId && x.ToEntityId?.Length != 32)
                .ToList();

            result.RemoveItems(wrongIds);
        }

        /// <summary>
        /// Searches both placements of a key, recursively anywhere below values and directly at the
        /// root, and adds one relationship per match.
        /// </summary>
        private void GetDependencies(List<DatabaseEntityRelationship> result, JToken json, string tokenName,
            PortalGeniusEntityRelationshipType dependencyType, string id = "", string title = "")
        {
            GetDependencies(result, json, tokenName, dependencyType, true, id, title);
            GetDependencies(result, json, tokenName, dependencyType, false, id, title);
        }

        private void GetDependencies(List<DatabaseEntityRelationship> result, JToken json, string tokenName,
            PortalGeniusEntityRelationshipType dependencyType, bool underNodeValues, string id, string title)
        {
            // The pattern "$.values..key" uses recursive descent, so
            // {"values":{"a":{"webmap":"x"}}} matches, while "$.key" matches only a property at
            // the root.
            var tokens = underNodeValues ? json.SelectTokens("$.values.." + tokenName) : json.SelectTokens("$." + tokenName);
            foreach (JToken token in tokens)
            {
                var dependency = new DatabaseEntityRelationship()
                {
                    Type = dependencyType, FromEntityId = id, RelationshipType = PortalGeniusRelationshipType.Dependency, Title = title
                };

                if (dependencyType == PortalGeniusEntityRelationshipType.Service)
                {
                    // A url key holding an array or an object gives no url, so no link.
                    dependency.Url = (string) (token as JValue);
                    var foundServiceIdInUrl = CheckForIdInUrl(dependency);
                    if (!foundServiceIdInUrl && _servicesList.ContainsService(dependency.Url))
                    {
                        dependency.Title = _servicesList.GetServiceDescription(dependency.Url);
                    }
                }
                else
                {
                    // An array value adds one link per element, with no title, relationship type
                    // or validity check, and skips the shared checks below.
                    if (token.HasValues)
                    {
                        foreach (JToken childToken in token)
                        {
                            result.Add(new DatabaseEntityRelationship()
                                {Type = dependencyType, ToEntityId = (string) childToken, FromEntityId = id});
                        }

                        continue;
                    }

                    // A scalar becomes the target id; a null or empty one is dropped by the
                    // validity check below.
                    dependency.ToEntityId = (string) token;
                }

                if (CheckIfDependencyHasValidValues(dependency))
                {
                    result.Add(dependency);
                }
            }
        }

        /// <summary>
        /// Returns true whenever the url contains one of the known query parameters, whether or not
        /// a GUID follows. The link is rewritten as an ItemId, with its url cleared, only when the
        /// next 32 or fewer characters parse as a GUID. For example, "?appid=" followed by 32 hex
        /// digits yields that 32-character id.
        /// </summary>
        private bool CheckForIdInUrl(DatabaseEntityRelationship relationship)
        {
            // Lower-casing first makes parameter matching case-insensitive, and it also stores the
            // extracted id in lower case.
            var smallUrl = relationship.Url?.ToLowerInvariant();
            if (smallUrl == null)
            {
                return false;
            }

            var queryParameter = GetQueryParameterForDependency(smallUrl);

            if (!string.IsNullOrEmpty(queryParameter))
            {
                // The index of the first "param=" plus the length of that text lands on the first
                // character of the value.
                var position = smallUrl.IndexOf(queryParameter + "=") + queryParameter.Length + 1;
                if (position < 0)
                {
                    return false;
                }

                var afterItemInUrl = smallUrl.Substring(position);
                // Taking at most 32 characters means only the dash-free GUID form can parse; a
                // dashed GUID is cut short and fails.
                var guidLength = afterItemInUrl.Length > 32 ? 32 : afterItemInUrl.Length;
                var maybeItemId = afterItemInUrl.Substring(0, guidLength);
                if (Guid.TryParse(maybeItemId, out _))
                {
                    relationship.Type = PortalGeniusEntityRelationshipType.ItemId;
                    relationship.Url = null;
                    relationship.ToEntityId = maybeItemId;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks appid, id and webmap in that order and returns the first whose "name=" text
        /// appears anywhere in the url, not only in the query.
        /// </summary>
        private string GetQueryParameterForDependency(string url)
        {
            var predefinedQueryparams = new List<string>();
            predefinedQueryparams.Add("appid");
            predefinedQueryparams.Add("id");
            predefinedQueryparams.Add("webmap");

            foreach (var param in predefinedQueryparams)
            {
                if (url.Contains(param + "="))
                {
                    return param;
                }
            }

            return null;
        }

        /// <summary>
        /// Keeps a link only if it has a target id or a url, and rejects the url no_logo in any
        /// letter case.
        /// </summary>
        private bool CheckIfDependencyHasValidValues(DatabaseEntityRelationship relationship)
        {
            if (string.IsNullOrEmpty(relationship.ToEntityId) && string.IsNullOrEmpty(relationship.Url))
            {
                return false;
            }

            return string.IsNullOrEmpty(relationship.Url) || !relationship.Url.ToLowerInvariant().Equals("no_logo");
        }
    }
}
