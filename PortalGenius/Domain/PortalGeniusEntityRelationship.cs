/*
 * Describes one link from an entity to another entity: the target's id, title and URL; its item,
 * entity and relationship types; its status; and, when a layer is involved, the layer id. A shared
 * static list groups the relationship types that carry no additional information. The constructor
 * sets the defaults, and the obsolete ToString writes a multi-line text dump.
 */
using System;
using System.Collections.Generic;
using System.Text;


namespace gardaNix.PortalGenius.Domain
{
    public class PortalGeniusEntityRelationship
    {
        /// <summary>
        /// This is a public static field that is not readonly, so assigning to it replaces the list
        /// for every caller. It holds a List instance typed as IEnumerable.
        /// </summary>
        public static IEnumerable<PortalGeniusEntityRelationshipType> EntityRelationshipTypesWithoutAdditionalInformation =
            new List<PortalGeniusEntityRelationshipType>
            {
                PortalGeniusEntityRelationshipType.Elevation, PortalGeniusEntityRelationshipType.Embedded, PortalGeniusEntityRelationshipType.GroupLayer, PortalGeniusEntityRelationshipType.Widget, PortalGeniusEntityRelationshipType.Ground, PortalGeniusEntityRelationshipType.Basemap
            };

        /// <summary>
        /// LayerId defaults to -1 rather than 0, so a value of 0 read back means a real layer id
        /// was assigned. Type defaults to Unknown until it is set.
        /// </summary>
        public PortalGeniusEntityRelationship()
        {
            LayerId = -1;
            Type = PortalGeniusItemType.Unknown;
        }

        public string Title { get; set; }

        public string ToEntityID { get; set; }

        public PortalGeniusItemType Type { get; set; }

        public PortalGeniusEntityType EntityType { get; set; }

        public PortalGeniusRelationshipType RelationshipType { get; set; }

        [Obsolete]
        public string EntityId { get; set; }

        public string Description { get; set; }

        public string Owner { get; set; }

        public PortalGeniusRelationshipStatus Status { get; set; }

        public string Url { get; set; }

        public int LayerId { get; set; }

        public bool DeprecatedBaseMap { get; set; }

        public PortalGeniusEntityRelationshipType EntityRelationshipType { get; set; }

        public bool IsView { get; set; }


        public string SubTitle { get; set; }

        /// <summary>
        /// Begins with a blank line and a header, then writes one "name: value" line per field. It
        /// prints the obsolete EntityId rather than ToEntityID, so a relationship that only sets
        /// ToEntityID shows an empty id.
        /// </summary>
        [Obsolete]
        public override string ToString()
        {
            var sb = new StringBuilder();

            sb.AppendLine();
            sb.AppendLine("----- item dependency -----");
            sb.AppendLine($"entity id: {EntityId}");
            sb.AppendLine($"title: {Title}");
            sb.AppendLine($"url: {Url}");
            sb.AppendLine($"status: {Status}");
            sb.AppendLine($"relationship type: {EntityRelationshipType}");
            sb.AppendLine($"layerid: {LayerId}");
            sb.AppendLine($"deprecated basemap: {DeprecatedBaseMap}");

            return sb.ToString();
        }
    }
}
