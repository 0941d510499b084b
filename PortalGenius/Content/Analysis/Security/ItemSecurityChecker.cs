/*
 * Builds a list of security reports for one item from every plain-http URL it can find. The item's
 * service URL is tested by scheme. Title and description are scanned with a regular expression.
 * For data-bearing item types, the JSON's operationalLayers section is scanned apart from the
 * rest, so each part gets its own explanation. Relationship URLs come last: they either relabel a
 * report already holding the same Uri or add a new one. The item id is kept in a field only so
 * that CheckData can name the item in its warnings. The class is marked obsolete as an error, so
 * any code that references it fails to compile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using gardaNix.PortalGenius.Database.Domain;
using gardaNix.PortalGenius;
using gardaNix.PortalGenius.Domain;
using gardaNix.PortalGenius.Library;

namespace gardaNix.PortalGenius.Content.Analysis.Security
{
    [Obsolete("24-05-2021 deze analyse is vervallen", true)]
    public class ItemSecurityChecker
    {
        private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private string _itemId;

        private readonly string REGEX = "http:\\/\\/([a-zA-Z0-9\\\\~\\\\!\\\\@\\\\#\\\\$\\\\%\\\\^\\\\&amp;\\\\*\\\\(\\\\)_\\\\-\\\\=\\\\+\\\\\\\\\\\\\\/\\\\?\\\\.\\\\:\\\\;\\\\'\\\\,]*)?";

        public List<DatabaseItemSecurityReport> CheckSecurityOfPortalItem(DatabaseItem item)
        {
            _itemId = item.EntityId;
            _log.Debug(_itemId);

            var reports = new List<DatabaseItemSecurityReport>();

            if (item.ServiceUrl != null)
                CheckServiceUrl(item.ServiceUrl, reports);

            _log.Debug("check data item data json");
            CheckData(item.Title, reports, SecurityExplanation.UnsecureHyperlink);
            CheckData(item.Description, reports, SecurityExplanation.UnsecureHyperlink);

            if (!string.IsNullOrEmpty(item.Data) && PortalGeniusItem.ItemTypesForData.Contains(item.Type))
            {
                var operationLayers = string.Empty;
                // JObject.Parse throws on text that is not a JSON object, and that exception
                // escapes this method.
                var jData = JObject.Parse(item.Data);
                var tokenOperationLayers = jData.SelectToken("operationalLayers");
                string json;
                if (tokenOperationLayers != null)
                {
                    operationLayers = tokenOperationLayers.ToString();
                    // The layers are removed from the object so their URLs are not reported a
                    // second time as plain hyperlinks when the rest is scanned.
                    jData.Remove("operationalLayers");
                    // SerializeObject on a string produces a quoted JSON string literal, so the
                    // remaining JSON is scanned in escaped form.
                    json = JsonConvert.SerializeObject(jData.ToString());
                }
                else
                {
                    json = item.Data;
                }

                _log.Debug("check data operation layers");
                CheckData(operationLayers, reports, SecurityExplanation.UnsecureDependencyOrReference);
                _log.Debug("check data content json");
                CheckData(json, reports, SecurityExplanation.UnsecureHyperlink);
            }

            // This runs last so it can relabel reports that the data scans already created for the
            // same URL.
            CheckDependenciesOrReferences(item.Relationships, reports);

            return reports;
        }

        private void CheckDependenciesOrReferences(IEnumerable<DatabaseEntityRelationship> dependencies, List<DatabaseItemSecurityReport> reports)
        {
            foreach (var url in dependencies.Where(x => !string.IsNullOrEmpty(x.Url)).Select(x => x.Url))
            {
                // Only absolute URLs with the http scheme go on; anything else is skipped.
                if (!Uri.TryCreate(url, UriKind.Absolute, out var uri) ||
                    !CheckUrlIsInvalid(uri))
                    continue;

                // Uri.Equals compares the URIs, so a relationship URL already found in the data
                // text changes that report's explanation instead of adding a duplicate.
                var indexOf = reports.FindIndex(x => uri.Equals(x.Url));
                if (indexOf > -1)
                {
                    reports[indexOf].Explanation = SecurityExplanation.UnsecureDependencyOrReference;
                    continue;
                }

                reports.Add(new DatabaseItemSecurityReport
                {
                    Explanation = SecurityExplanation.UnsecureDependencyOrReference,
                    Url = uri
                });
            }
        }

        private void CheckData(string json, List<DatabaseItemSecurityReport> reports, SecurityExplanation typeOfExplanation = SecurityExplanation.UnsecureHyperlink)
        {
            if (string.IsNullOrEmpty(json))
                return;

            // Each match is a candidate URL. Matches that parse as absolute URIs become reports
            // with a Url; the others are reported without a Url.
            var matcherHttp = Regex.Matches(json, REGEX, RegexOptions.IgnoreCase);
            foreach (Match match in matcherHttp)
            {
                var cleanedUrl = Extensions.RemoveSpecialCharacterAtTheEndFromString(match.Value);
                _log.Debug(cleanedUrl);
                if (Uri.TryCreate(cleanedUrl, UriKind.Absolute, out _))
                {
                    reports.Add(new DatabaseItemSecurityReport
                    {
                        Explanation = typeOfExplanation,
                        Url = new Uri(Extensions.RemoveSpecialCharacterAtTheEndFromString(match.Value))
                    });
                    continue;
                }

                // A match that reduces to just "http:/" is dropped silently. Any other unparsable
                // match still adds a report, but with no Url.
                if (!cleanedUrl.ToLowerInvariant().Equals("http:/"))
                {
                    _log.Warn("no url given for this security report - " + _itemId + " - " + match.Value);
                    reports.Add(new DatabaseItemSecurityReport
                    {
                        Explanation = typeOfExplanation
                    });
                }
            }
        }

        private void CheckServiceUrl(Uri serviceUrl, List<DatabaseItemSecurityReport> reports)
        {
            if (CheckUrlIsInvalid(serviceUrl))
                reports.Add(new DatabaseItemSecurityReport
                {
                    Explanation = SecurityExplanation.UnsecureServiceUrl,
                    Url = serviceUrl
                });
        }

        private bool CheckUrlIsInvalid(Uri url)
        {
            // Relative or null URIs are never flagged.
            if (url == null || !url.IsAbsoluteUri)
                return false;

            _log.Debug(url);
            return url.Scheme.Equals("http");
        }
    }
}
