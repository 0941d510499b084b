/*
 * EF Core entity for a webhook registered on a service item, tied to a project content. Lookups by
 * ItemId and by ProjectContentsId each have their own index. The two URLs are held as Uri values,
 * and ChangeTypes is kept as a single string column.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Microsoft.EntityFrameworkCore;

namespace gardaNix.PortalGenius.Database.Domain
{
    [Index(nameof(ItemId))]
    [Index(nameof(ProjectContentsId))]
    public class DatabaseServiceWebHook
    {
        /// <summary>
        /// Marked Obsolete so that any use of the key raises a compiler warning.
        /// </summary>
        [Key]
        [Obsolete("niet gebruiken")]
        public int Id { get; set; }

        [Required]
        public string ItemId
        {
            get; set;
        }

        [Required]
        public int ProjectContentsId
        {
            get; set;
        }

        public string Name { get; set; }
        public string Owner { get; set; }
        public string WebHookId { get; set; }
        public string GlobalId { get; set; }
        public string TenantId { get; set; }
        public string ServiceId { get; set; }
        public bool Active { get; set; }
        /// <summary>
        /// EF Core stores Uri properties as their string form through its built-in value
        /// conversion.
        /// </summary>
        public Uri HookUrl { get; set; }
        public Uri ServiceUrl { get; set; }
        public long CreatedTime { get; set; }
        public long LastUpdatedTime { get; set; }
        public string ChangeTypes { get; set; }
    }
}
