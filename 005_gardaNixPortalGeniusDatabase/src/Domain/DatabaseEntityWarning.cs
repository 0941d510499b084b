using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace gardaNix.PortalGenius.Database.Domain
{
    /// <summary>
    /// Warnings are looked up by EntityId rather than by the database key.
    /// </summary>
    [Table("EntityWarnings")]
    public class DatabaseEntityWarning
    {
        [Key]
        [Obsolete("niet gebruiken, EntityID gebruiken")]
        public int Id { get; set; }

        public string Message { get; set; }

        /// <summary>
        /// This property has no setter, so only the object's own code can give it a value.
        /// </summary>
        public string EntityId { get; }
    }
}
