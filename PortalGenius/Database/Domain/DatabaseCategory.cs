/*
 * EF Core row type for the Categories table, holding a required name per PortalId; PortalId is
 * indexed so lookups by it use the index.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace gardaNix.PortalGenius.Database.Domain
{
    [Table("Categories")]
    [Index(nameof(PortalId))]
    public class DatabaseCategory
    {
        [Key]
        public int Id { get; set; }

        [Required]
        public string Name { get; set; }

        [Required]
        public int PortalId { get; set; }
    }
}
