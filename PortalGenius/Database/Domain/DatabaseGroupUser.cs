/*
 * EF Core row for the GroupUsers table recording that a user name belongs to a group, with the
 * kind of membership, within a ProjectContentsId. GroupId and ProjectContentsId are each indexed;
 * UserName is not.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;
using gardaNix.PortalGenius.Domain;

namespace gardaNix.PortalGenius.Database.Domain
{
    [Table("GroupUsers")]
    [Index(nameof(GroupId)), Index(nameof(ProjectContentsId))]
    public class DatabaseGroupUser
    {
        [Key]
        [Obsolete("niet gebruiken, EntityID gebruiken")]
        public int Id { get; set; }

        [Required]
        public string UserName { get; set; }

        [Required]
        public PortalGeniusGroupMembershipType TypeOfMembership { get; set; }

        [Required]
        public string GroupId { get; set; }

        [Required]
        public int ProjectContentsId { get; set; }
    }
}
