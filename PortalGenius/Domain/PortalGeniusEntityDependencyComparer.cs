/*
 * Orders relationships so that Reference relationships come before all other types, and treats
 * every other pair as equal. Equality and hashing use the relationship's own Compare and
 * GetHashCodeOnProperties instead of that ordering. Because of this, Compare returning 0 does not
 * mean Equals returns true.
 */
using System.Collections.Generic;
using gardaNix.PortalGenius.Database.Domain;
using gardaNix.PortalGenius.Domain;

namespace gardaNix.PortalGenius.Domain;

internal class PortalGeniusEntityDependencyComparer : IEqualityComparer<DatabaseEntityRelationship>, IComparer<DatabaseEntityRelationship>
{
    /// <summary>
    /// Example: Reference against Basemap gives -1, Basemap against Reference gives 1, and two
    /// References or two non-References give 0.
    /// </summary>
    public int Compare(DatabaseEntityRelationship x, DatabaseEntityRelationship y)
    {
        PortalGeniusEntityRelationshipType typeOfX = x.Type;
        PortalGeniusEntityRelationshipType typeOfY = y.Type;

        if (typeOfX == PortalGeniusEntityRelationshipType.Reference && typeOfY != PortalGeniusEntityRelationshipType.Reference)
        {
            return -1;
        }

        if (typeOfX != PortalGeniusEntityRelationshipType.Reference && typeOfY == PortalGeniusEntityRelationshipType.Reference)
        {
            return 1;
        }

        return 0;
    }

    public bool Equals(DatabaseEntityRelationship x, DatabaseEntityRelationship y)
    {
        // Equality comes from DatabaseEntityRelationship.Compare, not from the type-based Compare
        // above.
        return x.Compare(y);
    }

    public int GetHashCode(DatabaseEntityRelationship obj)
    {
        return obj.GetHashCodeOnProperties();
    }
}
