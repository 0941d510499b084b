/*
 * Orders portal entity relationships so that IsServiceItemOf relationships sort before all others,
 * and judges equality and hashes through the entity's own comparison and property-hash methods.
 */
using System.Collections.Generic;
using gardaNix.PortalGenius.Domain;

namespace gardaNix.PortalGenius.Library.Comparers
{
    public class PortalGeniusEntityRelationshipComparer : IEqualityComparer<PortalGeniusEntityRelationship>, IComparer<PortalGeniusEntityRelationship>
    {
        /// <summary>
        /// Only the IsServiceItemOf type affects the order; any two relationships of other types,
        /// or two IsServiceItemOf ones, return 0 and keep no further order.
        /// </summary>
        public int Compare(PortalGeniusEntityRelationship x, PortalGeniusEntityRelationship y)
        {
            var xRelationshipType = x.EntityRelationshipType;
            var yRelationshipType = y.EntityRelationshipType;

            if (xRelationshipType == PortalGeniusEntityRelationshipType.IsServiceItemOf && yRelationshipType != PortalGeniusEntityRelationshipType.IsServiceItemOf)
            {
                return -1;
            }

            if (xRelationshipType != PortalGeniusEntityRelationshipType.IsServiceItemOf && yRelationshipType == PortalGeniusEntityRelationshipType.IsServiceItemOf)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Equality does not use Compare, so two items with Compare result 0 can still be unequal
        /// here.
        /// </summary>
        public bool Equals(PortalGeniusEntityRelationship x, PortalGeniusEntityRelationship y) => x.Compare(y);

        public int GetHashCode(PortalGeniusEntityRelationship obj) => obj.GetHashCodeOnProperties();
    }

}
