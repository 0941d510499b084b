/*
 * EF Core entities for service layers, service tables and their fields. Layers and tables share an
 * abstract base that holds the item identity, counts and field names. Each class turns itself into
 * its PortalGenius domain counterpart by creating a new object and filling it through
 * CopyProperties, then adjusts the members that need special handling.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using gardaNix.PortalGenius.Domain;
using Microsoft.EntityFrameworkCore;

namespace gardaNix.PortalGenius.Database.Domain
{
    /// <summary>
    /// There are three indexes: ItemId alone, ProjectContentsId alone, and the pair of them.
    /// </summary>
    [Index(nameof(ItemId))]
    [Index(nameof(ProjectContentsId))]
    [Index(nameof(ItemId), nameof(ProjectContentsId))]
    public abstract class DatabaseServiceItem
    {
        /// <summary>
        /// The key is marked Obsolete so that any use raises a compiler warning; its message points
        /// to ItemId instead.
        /// </summary>
        [Key]
        [Obsolete("niet gebruiken, ItemId gebruiken")]
        public int Id { get; set; }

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

        public bool IsDataVersioned { get; set; }
        public int AttachmentsCount { get; set; }
        public long AttachmentsSize { get; set; }
        public string GlobalIdField { get; set; }
        public string ObjectIdField { get; set; }
        public string TypeIdField { get; set; }
        public int RecordCount { get; set; }
        public DateTime LastEdit { get; set; }
        public string UniqueField { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// Neither list is stored. Attachments starts empty from the constructor, while Fields
        /// stays null until it is assigned.
        /// </summary>
        [NotMapped]
        public List<DatabaseServiceItemField> Fields { get; set; }
        [NotMapped]
        public List<DatabaseServiceAttachment> Attachments { get; set; }

        /// <summary>
        /// Protected because the class is abstract; only the layer and table subclasses construct
        /// it.
        /// </summary>
        protected DatabaseServiceItem()
        {
            Attachments = new List<DatabaseServiceAttachment>();
        }
    }

    [Index(nameof(ItemId))]
    [Table("DatabaseServiceItemFields")]
    public class DatabaseServiceItemField
    {
        [Key]
        [Obsolete("niet gebruiken, ItemId gebruiken")]
        public int Id { get; set; }

        [Required]
        public string ItemId
        {
            get; set;
        }

        [Required]
        public int ProjectId { get; set; }

        [Required]
        public int ServiceItemId { get; set; }

        public string Name { get; set; }
        public string Type { get; set; }
        public string Alias { get; set; }
        public string SqlType { get; set; }
        public bool Nullable { get; set; }
        public bool Editable { get; set; }
        public string Domain { get; set; }
        public string DefaultValue { get; set; }
        public int Length { get; set; }

        /// <summary>
        /// Creates a fresh domain field and fills it through CopyProperties, with no member set by
        /// hand afterwards.
        /// </summary>
        public PortalGeniusServiceItemField ToPortalGeniusServiceItemField()
        {
            PortalGeniusServiceItemField entity = new();

            this.CopyProperties(entity, false, false, null);

            return entity;
        }
    }

    [Table("ServiceLayers")]
    public class DatabaseServiceLayer : DatabaseServiceItem
    {
        [Required]
        public int LayerId { get; set; }

        public string Capabilities { get; set; }
        public string Description { get; set; }
        public string Alias { get; set; }
        public string LayerType { get; set; }
        public string GeometryType { get; set; }
        public bool HasZ { get; set; }
        public bool HasM { get; set; }
        public double MinScale { get; set; }
        public double MaxScale { get; set; }

        public int WKID { get; set; }

        public PortalGeniusLayer ToPGEntity()
        {
            PortalGeniusLayer entityLayer = new();
            // GeometryType is a string here but an enum on the domain layer. It is named in the
            // list passed to CopyProperties and is set by the switch below.
            this.CopyProperties(entityLayer, true, true, new[] { "GeometryType" });

            // Any value other than the three listed, including null, becomes Unknown.
            entityLayer.GeometryType = GeometryType switch
            {
                "esriGeometryPoint" => PortalGeniusGeometryType.Point,
                "esriGeometryPolygon" => PortalGeniusGeometryType.Polygon,
                "esriGeometryPolyline" => PortalGeniusGeometryType.Polyline,
                _ => PortalGeniusGeometryType.Unknown
            };

            // An empty description is turned into null, so an empty description and a missing one
            // reach the caller the same way.
            if (string.IsNullOrEmpty(entityLayer.Description))
            {
                //do not overwrite existing description, because it might be modified by user
                entityLayer.Description = null;
            }

            return entityLayer;
        }
    }

    [Table("ServiceTables")]
    public class DatabaseServiceTable : DatabaseServiceItem
    {
        [Required]
        public int TableId { get; set; }

        /// <summary>
        /// Unlike the layer conversion, this adds no per-member adjustments after CopyProperties.
        /// </summary>
        public PortalGeniusTable ToPGEntity()
        {
            PortalGeniusTable entityTable = new();
            this.CopyProperties(entityTable, true, true, null);
            return entityTable;

        }
    }
}
