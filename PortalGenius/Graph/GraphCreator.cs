/*
 * Sets up a GraphX logic core that lays out a built graph as a tree with 50 between layers,
 * removes overlaps with FSA using 100 horizontal and vertical gaps, curves the edges and routes
 * them with PathFinder, and computes everything synchronously.
 */
using GraphX.Common.Enums;
using GraphX.Logic.Algorithms.LayoutAlgorithms;
using gardaNix.PortalGenius.Graph.Model;

namespace gardaNix.PortalGenius.Graph
{
    public class GraphCreator
    {
        public GXLogicCore CreateGraph(PGPortalItemsGraph graph)
        {
            var core = new GXLogicCore() { Graph = graph, DefaultLayoutAlgorithm = LayoutAlgorithmTypeEnum.Tree };
            // The cast on the next line relies on the factory returning tree parameters here, so
            // changing the layout algorithm alone would make that cast throw.
            core.DefaultLayoutAlgorithmParams = core.AlgorithmFactory.CreateLayoutParameters(LayoutAlgorithmTypeEnum.Tree);
            ((SimpleTreeLayoutParameters)core.DefaultLayoutAlgorithmParams).LayerGap = 50;

            core.DefaultOverlapRemovalAlgorithm = OverlapRemovalAlgorithmTypeEnum.FSA;
            core.DefaultOverlapRemovalAlgorithmParams.HorizontalGap = 100;
            core.DefaultOverlapRemovalAlgorithmParams.VerticalGap = 100;

            core.EdgeCurvingEnabled = true;
            core.DefaultEdgeRoutingAlgorithm = EdgeRoutingAlgorithmTypeEnum.PathFinder;
            core.AsyncAlgorithmCompute = false;
            return core;
        }
    }
}
