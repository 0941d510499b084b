/*
 * Portal description read from the portal JSON: id, name, version, OAuth support, roles, servers
 * and featured groups. The constructor creates empty lists for roles, servers and groups, so they
 * are not null when absent. Categories has no initial list and stays null until assigned.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    public class PortalInformation
    {
        public PortalInformation()
        {
            Roles = new List<ArcGISRole>();
            Servers = new List<ArcGISServerInformation>();
            FeaturedGroups = new List<ArcGISGroup>();
        }

        [JsonProperty]
        internal string Id { get; set; }

        [JsonProperty]
        internal string Name { get; set; }

        /// <summary>
        /// JsonIgnore means these two never come from the portal JSON and stay 0 unless set in
        /// code.
        /// </summary>
        [JsonIgnore]
        internal int MaxTokenExpirationMinutes { get; set; }

        [JsonIgnore]
        internal int DefaultUserCreditAssignment { get; set; }

        [JsonProperty]
        internal List<ArcGISGroup> FeaturedGroups { get; set; }

        [JsonProperty]
        internal bool SupportsOAuth { get; set; }

        /// <summary>
        /// Filled from the JSON "version" key.
        /// </summary>
        [JsonProperty("version")]
        internal Version PortalVersion { get; set; }

        [JsonProperty]
        internal List<ArcGISRole> Roles { get; set; }

        [JsonProperty]
        internal List<ArcGISServerInformation> Servers { get; set; }

        public List<string> Categories { get; set; }
    }
}
