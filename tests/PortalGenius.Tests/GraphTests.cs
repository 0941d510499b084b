/*
 * Checks how GraphBuilder walks the relationships of a start item through a list of items: which
 * vertices it makes, in what order, and which edges it draws with their dependency flag. The
 * helpers give each item its id as title, and each relationship the ItemId kind with the target id
 * as subtitle.
 */
using gardaNix.PortalGenius.Domain;
using gardaNix.PortalGenius.Graph;

namespace gardaNix.PortalGenius.Tests;

public class GraphTests
{
    private static PortalGeniusItem Item(string id, params PortalGeniusEntityRelationship[] relationships) =>
        new() { Id = id, Title = id, Relationships = relationships.ToList() };

    private static PortalGeniusEntityRelationship Relationship(string to, PortalGeniusRelationshipType type) =>
        new() { ToEntityID = to, RelationshipType = type, EntityRelationshipType = PortalGeniusEntityRelationshipType.ItemId, SubTitle = to };

    [Fact]
    public void BuildGraph_follows_dependencies_outwards_and_references_back()
    {
        // app depends on map, map on service; dashboard refers to the app.
        var service = Item("service");
        var map = Item("map", Relationship("service", PortalGeniusRelationshipType.Dependency));
        var dashboard = Item("dashboard");
        // The relationship to "missing" names no item in the list, and the expected vertices and
        // edges show that it is skipped.
        var app = Item("app", Relationship("map", PortalGeniusRelationshipType.Dependency), Relationship("dashboard", PortalGeniusRelationshipType.Reference), Relationship("missing", PortalGeniusRelationshipType.Dependency));
        var items = new List<PortalGeniusItem> { service, map, dashboard, app };

        var graph = new GraphBuilder(items).BuildGraph(app);

        // Dependencies are followed in depth first, map and then its service, before the app's
        // reference to dashboard.
        Assert.Equal(new[] { "app", "map", "service", "dashboard" }, graph.Vertices.Select(v => v.Item.Id));
        // Sorting the tuples by their text makes the check independent of the order the edges were
        // added in.
        var edges = graph.Edges.Select(e => (e.Source.Item.Id, e.Target.Item.Id, e.IsDependency)).OrderBy(e => e.ToString()).ToList();
        Assert.Equal(new[] { ("app", "dashboard", false), ("app", "map", true), ("map", "service", true) }, edges);
        // The start vertex has no subtitle; a vertex reached through a relationship takes that
        // relationship's SubTitle.
        Assert.Null(graph.Vertices.First().SubTitle);
        Assert.Equal("map", graph.Vertices.ElementAt(1).SubTitle);
    }

    [Fact]
    public void BuildGraph_stops_at_items_that_depend_on_each_other()
    {
        // map depends on service, service back on map; app refers to the map, the map back to the app.
        var map = Item("map", Relationship("service", PortalGeniusRelationshipType.Dependency), Relationship("app", PortalGeniusRelationshipType.Reference));
        var service = Item("service", Relationship("map", PortalGeniusRelationshipType.Dependency));
        var app = Item("app", Relationship("map", PortalGeniusRelationshipType.Reference));

        var graph = new GraphBuilder(new List<PortalGeniusItem> { map, service, app }).BuildGraph(map);

        // Map is given a fresh vertex each time it is reached, under service and under app, and
        // the walk goes no further from those vertices, so the cycles end after one step.
        Assert.Equal(new[] { "map", "service", "map", "app", "map" }, graph.Vertices.Select(v => v.Item.Id));
    }
}
