/*
 * EF Core row for the Groups table, extending DatabaseEntity with access, owner user name, title
 * and featured flag; items, members and tags are held in memory only. ToPGEntity converts it into
 * a PortalGeniusGroup.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using gardaNix.PortalGenius.Domain;
using Extensions = gardaNix.PortalGenius.Library.Extensions;

namespace gardaNix.PortalGenius.Database.Domain
{
    [Table("Groups")]
    public class DatabaseGroup : DatabaseEntity
    {
        public DatabaseGroup()
        {
            Items = new List<DatabaseGroupItem>();
            Members = new List<DatabaseGroupUser>();
            Tags = new List<string>();
        }
        
        public PortalGeniusAccessType Access { get; set; }
        
        public string UserName { get; set; }

        [NotMapped]
        public List<DatabaseGroupItem> Items { get; set; }

        [NotMapped]
        public List<DatabaseGroupUser> Members { get; set; }

        [NotMapped]
        public List<string> Tags { get; set; }
        
        public string Title { get; set; }

        public bool IsFeatured { get; set; }
        
        /// <summary>
        /// The domain Id comes from EntityId, not the integer key. Tags is sorted in place and the
        /// same list instance is handed to the result, so this object's order changes too and both
        /// share one list.
        /// </summary>
        public PortalGeniusGroup ToPGEntity()
        {
            var pgGroup = new PortalGeniusGroup();
            Extensions.CopyProperties(this, pgGroup, true, true, nameof(Id));
            pgGroup.Id = EntityId;
            Tags.Sort();
            pgGroup.Tags = Tags;
            pgGroup.EntityType = PortalGeniusEntityType.Group;


            return pgGroup;
        }
    }
}
