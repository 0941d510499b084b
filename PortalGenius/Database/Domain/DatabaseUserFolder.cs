/*
 * EF Core entity for one folder owned by a user within a project content. Lookups by user and by
 * project content are indexed. ToPGEntity keeps only the folder id and title, dropping the user
 * and project links.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;
using gardaNix.PortalGenius.Domain;

namespace gardaNix.PortalGenius.Database.Domain
{
    [Index(nameof(UserId))]
    [Index(nameof(ProjectContentsId))]
    [Table("UserFolders")]
    public class DatabaseUserFolder
    {
        /// <summary>
        /// The Obsolete message points to UserId as the identifier to use instead of this key.
        /// </summary>
        [Key]
        [Obsolete("niet gebruiken, UserID gebruiken")]
        public int Id { get; set; }

        [Required]
        public string UserId
        {
            get; set;
        }

        [Required]
        public int ProjectContentsId
        {
            get; set;
        }

        [Required]
        public string FolderId
        {
            get; set;
        }

        [Required]
        public string Title
        {
            get; set;
        }

        public PortalGeniusUserFolder ToPGEntity()
        {
            // FolderId becomes the domain Id; the database key and UserId are not carried over.
            return new PortalGeniusUserFolder
            {
                Id = FolderId,
                Title = Title
            };
        }
    }

}
