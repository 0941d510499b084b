/*
 * EF Core row for the GroupItems table linking an ItemId to a GroupId within a ProjectContentsId;
 * the composite index on ItemId and ProjectContentsId serves lookups by item within one contents
 * id.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace gardaNix.PortalGenius.Database.Domain
{
    [Table("GroupItems")]
    [Index(nameof(GroupId)), Index(nameof(ProjectContentsId)), Index(nameof(ItemId), nameof(ProjectContentsId))]
    public class DatabaseGroupItem
    {
        [Key]
        [Obsolete("niet gebruiken")]
        public int Id { get; set; }

        [Required]
        public string ItemId { get; set; }

        [Required]
        public string GroupId { get; set; }

        [Required]
        public int ProjectContentsId { get; set; }
    }
}
