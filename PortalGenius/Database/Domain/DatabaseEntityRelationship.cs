/*
 * EF Core row for the EntityRelationships table, a link from FromEntityId to ToEntityId with its
 * type, status, title and URL. Indexes cover ProjectContentsId, FromEntityId, and the combination
 * of from, to and ProjectContentsId. ToPGEntity turns a row into the domain
 * PortalGeniusEntityRelationship.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;
using gardaNix.PortalGenius.Domain;

namespace gardaNix.PortalGenius.Database.Domain
{
    [Table("EntityRelationships")]
    [Index(nameof(ProjectContentsId))]
    [Index(nameof(FromEntityId))]
    [Index(nameof(FromEntityId), nameof(ToEntityId), nameof(ProjectContentsId))]
    public class DatabaseEntityRelationship
    {
        /// <summary>
        /// New rows start with LayerId -1 instead of 0 and Status Ok, values that ToPGEntity passes
        /// through unchanged.
        /// </summary>
        public DatabaseEntityRelationship()
        {
            LayerId = -1;
            Status = PortalGeniusRelationshipStatus.Ok;
        }

        [Key]
        [Obsolete("niet gebruiken, FromEntityID / ToEntityID gebruiken")]
        public int Id { get; set; }

        [Obsolete("niet meer gebruiken, Status is de vervanging")]
        [NotMapped]
        public bool IsBroken { get; set; }

        public PortalGeniusEntityRelationshipType Type { get; set; }

        public string Url { get; set; }

        public int LayerId { get; set; }

        /// <summary>
        /// Obsolete with error set, so code that names this property does not compile; it carries
        /// no NotMapped attribute, so EF conventions still treat it as a column.
        /// </summary>
        [Obsolete("niet meer gebruiken", true)]
        public EmbeddedContentType EmbeddedContentType { get; set; }

        [Obsolete("niet gebruiken, hier moeten we iets beters voor verzinnen")]
        public bool DependencyTypeChanged { get; set; }

        public bool DeprecatedBaseMap { get; set; }

        public int ProjectContentsId { get; set; }

        public string Title { get; set; }

        public string SubTitle { get; set; }

        public string FromEntityId { get; set; }

        public string ToEntityId { get; set; }

        public PortalGeniusRelationshipType RelationshipType { get; set; }

        public PortalGeniusRelationshipStatus Status { get; set; }

        public ServiceLocation ServiceLocation { get; set; }

        public bool IsView { get; set; }

        /// <summary>
        /// Type feeds EntityRelationshipType while RelationshipType keeps its name; FromEntityId,
        /// ProjectContentsId, ServiceLocation and the flags marked obsolete are not carried over.
        /// </summary>
        public PortalGeniusEntityRelationship ToPGEntity()
        {
            var entity = new PortalGeniusEntityRelationship
            {
                ToEntityID = ToEntityId,
                Title = Title,
                RelationshipType = RelationshipType,
                EntityRelationshipType = Type,
                Url = Url,
                DeprecatedBaseMap = DeprecatedBaseMap,
                Status = Status,
                IsView = IsView,
                SubTitle = SubTitle,
                LayerId = LayerId
            };
            return entity;
        }
    }
}
