/*
 * Holds a PortalGeniusPortalContent given at construction; UpdateGroupData leaves that content
 * unchanged.
 */
using gardaNix.PortalGenius.Domain;

namespace gardaNix.PortalGenius.Content;

internal class GroupDataEnricher
{
    public GroupDataEnricher(PortalGeniusPortalContent pgContent)
    {
        _content = pgContent;
    }

    public void UpdateGroupData()
    {
    }

    private readonly PortalGeniusPortalContent _content;
}
