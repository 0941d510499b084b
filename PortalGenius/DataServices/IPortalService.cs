/*
 * Contract for keeping the set of registered portals: registering, deregistering and updating
 * them, and finding the portal that owns a given project id.
 */
using System.Collections.Generic;
using gardaNix.PortalGenius.Database.Domain;

namespace gardaNix.PortalGenius.DataServices
{
    public interface IPortalService
    {
        IEnumerable<PortalGeniusPortal> PortalRegistrations { get; }

        void RegisterPortal(PortalGeniusPortal portalGeniusPortal);

        void DeregisterPortal(PortalGeniusPortal portalGeniusPortal);
        PortalGeniusPortal GetPortalByProjectID(int projectId);

        void UpdatePortal(PortalGeniusPortal updatedPortalGeniusPortal);
    }
}
