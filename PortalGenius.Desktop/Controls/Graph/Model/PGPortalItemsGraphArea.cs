/*
 * Ties GraphX's GraphArea to portal item vertices, edges and a QuikGraph bidirectional graph.
 */
using GraphX.Controls;
using QuikGraph;
using gardaNix.PortalGenius.Graph.Model;

namespace gardaNix.PortalGenius.Desktop.Controls.Graph.Model
{
    public class PGPortalItemsGraphArea : GraphArea<PGPortalItemVertex, PGPortalItemEdge, BidirectionalGraph<PGPortalItemVertex, PGPortalItemEdge>>
    {
    }
}
