/*
 * Graph vertex wrapping one portal item and an optional subtitle taken from the relationship that
 * reached it; its type, display text and relationship lists all read through to the item.
 */
using GraphX.Common.Models;
using gardaNix.PortalGenius.Domain;

namespace gardaNix.PortalGenius.Graph.Model
{
    public class PGPortalItemVertex : VertexBase
    {
        public PGPortalItemVertex(PortalGeniusItem item, string subTitle = null)
        {
            Item = item;
            SubTitle = subTitle;
        }

        public PortalGeniusItem Item { get; }

        public bool HasDependenciesOrReferences => Item.HasDependenciesOrReferences;

        /// <summary>
        /// This is lazily filtered again on each enumeration, and GraphBuilder's second filter by
        /// the same type leaves the result unchanged.
        /// </summary>
        public IEnumerable<PortalGeniusEntityRelationship> Dependencies => Item.Relationships.Where(x => x.RelationshipType == PortalGeniusRelationshipType.Dependency);

        public IEnumerable<PortalGeniusEntityRelationship> References => Item.Relationships.Where(x => x.RelationshipType == PortalGeniusRelationshipType.Reference);

        public string SubTitle { get; set; }

        public PortalGeniusItemType Type => Item.Type;

        public override string ToString()
        {
            return Item.Title;
        }
    }
}
