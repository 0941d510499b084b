/*
 * Binds GraphX's logic core to portal-item vertices, edges and their bidirectional graph.
 */
using QuikGraph;

namespace gardaNix.PortalGenius.Graph.Model
{
    public class GXLogicCore : GraphX.Logic.Models.GXLogicCore<PGPortalItemVertex, PGPortalItemEdge,BidirectionalGraph<PGPortalItemVertex,PGPortalItemEdge>>
    {
    }
}
