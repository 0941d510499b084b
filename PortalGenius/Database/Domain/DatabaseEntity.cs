/*
 * Abstract EF Core base for rows identified by a string EntityId; DatabaseItem and DatabaseGroup
 * derive from it and add their own table names. Id is the database key, while EntityId and
 * ProjectContentsId are each indexed for lookups. The NotMapped lists and flags are not stored as
 * columns and must be filled in memory.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;
using gardaNix.PortalGenius.Domain;

namespace gardaNix.PortalGenius.Database.Domain
{
    [Index(nameof(EntityId))]
    [Index(nameof(ProjectContentsId))]
    public abstract class DatabaseEntity
    {
        /// <summary>
        /// Relationships and References start empty, but Warnings is left null here; DatabaseItem
        /// sets it and DatabaseGroup does not.
        /// </summary>
        protected DatabaseEntity()
        {
            Relationships = new List<DatabaseEntityRelationship>();
            References = new List<DatabaseEntityRelationship>();
        }

        [Key]
        [Obsolete("niet gebruiken, EntityID gebruiken")]
        public int Id { get; set; }
        
        public int ProjectContentsId { get; set; }

        public string EntityId
        { get; set; }

        public DateTime Created { get; set; }
        public DateTime Modified { get; set; }

        public string Description { get; set; }

        [NotMapped]
        public List<DatabaseEntityWarning> Warnings { get; set; }

        [NotMapped]
        public List<DatabaseEntityRelationship> Relationships { get; set; }

        [NotMapped]
        [Obsolete("niet meer gebruiken")]
        public List<DatabaseEntityRelationship> References { get; set; }

        [Obsolete("niet meer gebruiken")]
        [NotMapped]
        public bool IsBrokenOrHasBrokenDependencies { get; set; }
    }
}
