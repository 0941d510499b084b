// Stand-in for GraphX's logic types (not served by any registry): only the members PortalGenius uses.
// It holds what GraphCreator sets; layout and drawing belong to the desktop's graph control.
using QuikGraph;

namespace GraphX.Common.Enums
{
    public enum LayoutAlgorithmTypeEnum { Tree }

    public enum OverlapRemovalAlgorithmTypeEnum { FSA }

    public enum EdgeRoutingAlgorithmTypeEnum { PathFinder }
}

namespace GraphX.Common.Models
{
    public abstract class VertexBase
    {
        public long ID { get; set; } = -1;
    }

    public abstract class EdgeBase<TVertex> : IEdge<TVertex>
    {
        protected EdgeBase(TVertex source, TVertex target, double weight = 1)
        {
            Source = source;
            Target = target;
            Weight = weight;
        }

        public TVertex Source { get; set; }

        public TVertex Target { get; set; }

        public double Weight { get; set; }
    }
}

namespace GraphX.Logic.Algorithms.LayoutAlgorithms
{
    public interface ILayoutParameters { }

    public class SimpleTreeLayoutParameters : ILayoutParameters
    {
        public double LayerGap { get; set; }
    }
}

namespace GraphX.Logic.Algorithms.OverlapRemoval
{
    public class OverlapRemovalParameters
    {
        public float HorizontalGap { get; set; }

        public float VerticalGap { get; set; }
    }
}

namespace GraphX.Logic.Models
{
    using GraphX.Common.Enums;
    using GraphX.Logic.Algorithms.LayoutAlgorithms;
    using GraphX.Logic.Algorithms.OverlapRemoval;

    public class AlgorithmFactory
    {
        public ILayoutParameters CreateLayoutParameters(LayoutAlgorithmTypeEnum type) => new SimpleTreeLayoutParameters();
    }

    /// <summary>
    /// This class only holds the settings it is given and computes nothing, unlike GraphX's logic
    /// core, which runs the chosen layout, overlap-removal and edge-routing algorithms.
    /// AsyncAlgorithmCompute and EdgeCurvingEnabled have no effect here.
    /// </summary>
    public class GXLogicCore<TVertex, TEdge, TGraph> where TGraph : class, IMutableBidirectionalGraph<TVertex, TEdge> where TEdge : IEdge<TVertex>
    {
        public TGraph Graph { get; set; }

        public AlgorithmFactory AlgorithmFactory { get; } = new AlgorithmFactory();

        public LayoutAlgorithmTypeEnum DefaultLayoutAlgorithm { get; set; }

        public ILayoutParameters DefaultLayoutAlgorithmParams { get; set; }

        public OverlapRemovalAlgorithmTypeEnum DefaultOverlapRemovalAlgorithm { get; set; }

        public OverlapRemovalParameters DefaultOverlapRemovalAlgorithmParams { get; set; } = new OverlapRemovalParameters();

        public bool EdgeCurvingEnabled { get; set; }

        public EdgeRoutingAlgorithmTypeEnum DefaultEdgeRoutingAlgorithm { get; set; }

        public bool AsyncAlgorithmCompute { get; set; }
    }
}
