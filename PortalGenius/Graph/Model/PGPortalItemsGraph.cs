/*
 * Bidirectional QuikGraph graph of portal-item vertices, so GraphBuilder can read each vertex's
 * incoming edges.
 */
using QuikGraph;

namespace gardaNix.PortalGenius.Graph.Model
{
    public class PGPortalItemsGraph : BidirectionalGraph<PGPortalItemVertex, PGPortalItemEdge>
    {
    }
}
