/*
 * Web hook of a service as read from the portal. ToDatabaseServiceWebhook copies it into the
 * database form, which stores the change types as one comma-separated string and the hook id under
 * WebHookId. The constructor gives ChangeTypes an empty list, so the join yields an empty string
 * when there are no types.
 */
using System;
using System.Collections.Generic;
using gardaNix.PortalGenius.Database.Domain;

namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    internal class WebHook
    {
        public WebHook()
        {
            ChangeTypes = new List<string>();
        }

        public string Name { get; set; }
        public string Owner { get; set; }
        public string Id { get; set; }
        public string GlobalId { get; set; }
        public string TenantId { get; set; }
        public string ServiceId { get; set; }
        public bool Active { get; set; }
        public Uri HookUrl { get; set; }
        public Uri ServiceUrl { get; set; }
        public long CreatedTime { get; set; }
        public long LastUpdatedTime { get; set; }

        public List<string> ChangeTypes { get; set; }

        public WebHookScheduleInformation ScheduleInfo { get; set; }

        public DatabaseServiceWebHook ToDatabaseServiceWebhook()
        {
            var x = new DatabaseServiceWebHook();

            // ChangeTypes and Id are named as excluded from the copy because both are set by hand
            // below.
            gardaNix.Extensions.CopyProperties(this, x, false, false, nameof(ChangeTypes),nameof(Id));
            // Example: ["a","b"] becomes "a,b".
            x.ChangeTypes = string.Join(",", ChangeTypes);

            x.WebHookId = Id;

            return x;
        }
    }
}
