/*
 * Kinds of link between portal entities, such as item ids, urls, map layers, widgets and OAuth
 * settings; Unknown is zero and the rest count up in order.
 */
namespace gardaNix.PortalGenius.Domain
{
    public enum PortalGeniusEntityRelationshipType
    {
        Unknown = 0,
        ItemId,
        Url,
        Embedded,
        GroupId,
        ExternalItemId,
        FolderId,
        Basemap,
        GroupLayer,
        Ground,
        Elevation,
        Widget,
        Service,
        Reference,
        GpServerBasemap,
        GroupToMap,
        IsServiceItemOf,
        CATEGORY,
        principal,
        oauthClient,
        groupScopes,
        redirectUri,
        apiScope,
        oauthResource
    }
}
