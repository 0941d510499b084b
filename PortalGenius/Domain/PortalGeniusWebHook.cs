/*
 * Plain data holder for a web hook: names and ids, whether it is active, the hook and service
 * urls, creation and update times, and its change types as one string.
 */
using System;

namespace gardaNix.PortalGenius.Domain
{
    public class PortalGeniusWebHook
    {
        public string Name { get; set; }
        public string Owner { get; set; }
        public string Id { get; set; }
        public string GlobalId { get; set; }
        public string TenantId { get; set; }
        public string ServiceId { get; set; }


        public bool Active { get; set; }
        public Uri HookUrl { get; set; }
        public Uri ServiceUrl { get; set; }
        public DateTime CreatedTime { get; set; }
        public DateTime LastUpdatedTime { get; set; }
        public string ChangeTypes { get; set; }
    }
}
