/*
 * EF Core row for the ItemSecurityReports table holding an item id, an explanation and a URL; the
 * type is marked Obsolete with error set, so any code naming it fails to compile.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using gardaNix.PortalGenius.Domain;

namespace gardaNix.PortalGenius.Database.Domain
{
    [Table("ItemSecurityReports")]
    [Obsolete("24-05-2021 deze analyse is vervallen", true)]
    public class DatabaseItemSecurityReport
    {
        [Key]
        [Obsolete("niet gebruiken, ItemID gebruiken")]
        public int Id { get; set; }

        [Required]
        public int ItemId { get; set; }

        public SecurityExplanation Explanation { get; set; }
        public Uri Url { get; set; }
    }
}
