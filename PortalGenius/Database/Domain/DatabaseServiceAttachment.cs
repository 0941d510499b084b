/*
 * EF Core entity for one attachment of a service layer or table. Rows are found by item and
 * layer-or-table through a composite index, and by project content through a separate index.
 */
using System.ComponentModel.DataAnnotations;
using Microsoft.EntityFrameworkCore;

namespace gardaNix.PortalGenius.Database.Domain
{
    [Index(nameof(ItemId), nameof(LayerOfTableId))]
    [Index(nameof(ProjectContentsId))]
    public class DatabaseServiceAttachment
    {
        [Key]
        public int AttachmentId { get; set; } // EF key

        [Required]
        public string ItemId
        {
            get; set;
        }

        [Required]
        public int ProjectContentsId
        {
            get; set;
        }

        [Required]
        public int LayerOfTableId { get; set; }

        /// <summary>
        /// Distinct from the database key AttachmentId; this value is stored as an ordinary column.
        /// </summary>
        public int Id { get; set; }
        public string Filename { get; set; }
        public string ContentType { get; set; }
        public long Size { get; set; }
        public string Keywords { get; set; }
    }
}
