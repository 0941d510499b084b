/*
 * Edge joining two portal-item vertices with a default weight of 1; GraphBuilder sets IsDependency
 * to true on dependency edges and false on reference edges.
 */
using GraphX.Common.Models;

namespace gardaNix.PortalGenius.Graph.Model
{
    public class PGPortalItemEdge : EdgeBase<PGPortalItemVertex>
    {
        public PGPortalItemEdge(PGPortalItemVertex source, PGPortalItemVertex target, bool isDependency, double weight = 1) : base(source, target, weight)
        {
            IsDependency = isDependency;
        }

        public bool IsDependency { get; }
    }
}
