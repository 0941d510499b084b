/*
 * EF Core entity for a registered portal, holding its URL, description, portal type, web adaptor
 * and version. It also holds the collection of projects that belong to it. PortalUri is not
 * stored; each read builds it again from the type, URL and web adaptor.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using gardaNix.PortalGenius.Domain.ArcGIS;
using gardaNix.PortalGenius.Library.Services;
using Microsoft.EntityFrameworkCore;

namespace gardaNix.PortalGenius.Database.Domain
{
    [Index(nameof(Id), IsUnique = true)]
    [Table("Portals")]
    public class PortalGeniusPortal
    {
        [Key]
        [ForeignKey("ArcGISPortalRegistrationID")]
        public int Id { get; set; }

        [Required]
        public string PortalUrl { get; set; }

        [Required]
        public string Description { get; set; }

        [Required]
        public ArcGISPortalType ArcGISPortalType { get; set; }

        public string PortalWebAdaptor { get; set; }
        public string Version { get; set; }

        /// <summary>
        /// A navigation collection to the portal's projects; it is null unless it is loaded or
        /// assigned.
        /// </summary>
        public System.Collections.Generic.ICollection<DatabaseProject> PortalGeniusProjects { get; set; }

        [NotMapped]
        public Uri PortalUri => PortalUriCreator.CreatePortalUri(ArcGISPortalType, PortalUrl, PortalWebAdaptor);
    }
}
