/*
 * Internal class whose only member is an empty constructor.
 */
using gardaNix.PortalGenius.Domain;
using gardaNix.PortalGenius.Domain.ArcGIS;

namespace gardaNix.PortalGenius.Library
{
    internal class PGEntity
    {
        public PGEntity()
        {

        }
    }
}
