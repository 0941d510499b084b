/*
 * EF Core row for the EntityWarnings table: a warning message tied to an entity through its string
 * EntityId rather than the integer key.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace gardaNix.PortalGenius.Database.Domain
{
    [Table("EntityWarnings")]
    public class DatabaseEntityWarning
    {
        [Key]
        [Obsolete("niet gebruiken, EntityID gebruiken")]
        public int Id { get; set; }

        public string Message { get; set; }

        public string EntityId { get; set; }
    }
}
