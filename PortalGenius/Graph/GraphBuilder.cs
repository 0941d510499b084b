using gardaNix.PortalGenius.Domain;
using gardaNix.PortalGenius.Graph.Model;

namespace gardaNix.PortalGenius.Graph
{
    /// <summary>
    /// Builds a graph rooted at one item: dependency edges point from an item to what it depends
    /// on, reference edges from an item to what refers to it.
    /// </summary>
    public class GraphBuilder
    {
        private readonly List<PortalGeniusItem> _items;
        public GraphBuilder(List<PortalGeniusItem> items)
        {
            _items = items;
        }

        /// <summary>
        /// Each call creates a new graph, so repeated calls on one builder share no vertices.
        /// </summary>
        public PGPortalItemsGraph BuildGraph(PortalGeniusItem item)
        {
            var graph = new PGPortalItemsGraph();
            // The root has no subtitle; child vertices take the subtitle of the relationship that
            // led to them.
            var root = new PGPortalItemVertex(item, null);
            graph.AddVertex(root);
            CollectDependencies(root, graph);
            CollectReferences(root, graph);
            return graph;
        }

        private void CollectDependencies(PGPortalItemVertex source, PGPortalItemsGraph graph)
        {
            // Only relationships typed as Dependency are followed; other relationship types are
            // skipped.
            foreach (var dependency in source.Dependencies.Where(x => x.RelationshipType == PortalGeniusRelationshipType.Dependency))
            {
                // Relationships whose target is not in the item list are ignored, so the graph
                // covers only known items.
                var item = _items.FirstOrDefault(x => x.Id.Equals(dependency.ToEntityID));
                if (item is not null)
                {
                    // A new vertex is made per relationship, so an item reached twice appears
                    // twice; an item already on the path to this vertex is shown but not followed
                    // again, so a cycle among items ends there.
                    var vertex = new PGPortalItemVertex(item, dependency.SubTitle);
                    graph.AddVertex(vertex);
                    graph.AddEdge(new PGPortalItemEdge(source, vertex, true));
                    if (!IsOnPath(source, item, graph))
                        CollectDependencies(vertex, graph);
                }
            }
        }

        private void CollectReferences(PGPortalItemVertex source, PGPortalItemsGraph graph)
        {
            // Walks the opposite direction from CollectDependencies, following Reference
            // relationships.
            foreach (var reference in source.References.Where(x => x.RelationshipType == PortalGeniusRelationshipType.Reference))
            {
                var item = _items.FirstOrDefault(x => x.Id.Equals(reference.ToEntityID));
                if (item is not null)
                {
                    var vertex = new PGPortalItemVertex(item, reference.SubTitle);
                    graph.AddVertex(vertex);
                    // False marks this edge as a reference rather than a dependency.
                    graph.AddEdge(new PGPortalItemEdge(source, vertex, false));
                    if (!IsOnPath(source, item, graph))
                        CollectReferences(vertex, graph);
                }
            }
        }

        /// <summary>
        /// True when the item is the vertex's own or that of a vertex on the path back to the root;
        /// every vertex but the root has one incoming edge.
        /// </summary>
        private static bool IsOnPath(PGPortalItemVertex vertex, PortalGeniusItem item, PGPortalItemsGraph graph)
        {
            for (var current = vertex; current != null; current = graph.InEdges(current).FirstOrDefault()?.Source)
            {
                if (current.Item == item)
                    return true;
            }
            return false;
        }
    }
}
