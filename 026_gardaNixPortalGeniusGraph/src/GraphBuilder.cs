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
                    // twice, and a cycle among items recurses without end.
                    var vertex = new PGPortalItemVertex(item, dependency.SubTitle);
                    graph.AddVertex(vertex);
                    graph.AddEdge(new PGPortalItemEdge(source, vertex, true));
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
                    CollectReferences(vertex, graph);
                }
            }
        }
    }
}
