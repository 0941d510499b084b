/*
 * EF Core entity in which each row attaches one tag string to one entity within one project
 * content. EntityType records what kind of entity EntityId refers to.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using gardaNix.PortalGenius.Domain;
using Microsoft.EntityFrameworkCore;

namespace gardaNix.PortalGenius.Database.Domain
{
    /// <summary>
    /// Tag lookups go by entity, by project content, or by both through the composite index.
    /// </summary>
    [Index(nameof(EntityId))]
    [Index(nameof(ProjectContentsId))]
    [Index(nameof(EntityId), nameof(ProjectContentsId))]
    [Table("Tags")]
    public class DatabaseTag
    {
        /// <summary>
        /// The Obsolete message points to EntityId as the identifier to use instead of this key.
        /// </summary>
        [Key]
        [Obsolete("niet gebruiken, EntityID gebruiken")]
        public int Id { get; set; }

        public string EntityId { get; set; }
        public PortalGeniusEntityType EntityType { get; set; }
        public string Tag { get; set; }
        public int ProjectContentsId { get; set; }
    }
}
