/*
 * Name-keyed settings table; because Name is the primary key, each name holds at most one Value.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;

namespace gardaNix.PortalGenius.Database.Domain
{
    [Table("Settings")]
    public class DatabaseSetting
    {
        [Key]
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
