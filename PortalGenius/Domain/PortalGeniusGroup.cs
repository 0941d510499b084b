/*
 * Group entity holding an owner and the group's items. It keeps members and managers, each wrapped
 * in PortalGeniusGroupUser with a membership type. It also carries stored flags that summarise its
 * content. None of the flags is computed here, so they reflect whatever the filling code sets.
 */
using System.Collections.Generic;


namespace gardaNix.PortalGenius.Domain
{
    public class PortalGeniusGroup : PortalGeniusEntity
    {
        /// <summary>
        /// Items, Members and Managers start empty, but Tags is left null, so callers must check
        /// Tags before reading it.
        /// </summary>
        public PortalGeniusGroup()
        {
            Items = new List<PortalGeniusItem>();
            Members = new List<PortalGeniusGroupUser>();
            Managers = new List<PortalGeniusGroupUser>();
        }

        public PortalGeniusUser Owner { get; set; }

         public List<PortalGeniusItem> Items { get; set; }

        public List<PortalGeniusGroupUser> Members { get; set; }
        public List<PortalGeniusGroupUser> Managers { get; set; }

        public bool IsFeatured { get; set; }

        public bool HasNoContent { get; set; }

        public bool HasExternalUsers { get; set; }
        public bool HasExternalItems { get; set; }

        public bool HasNoMembers { get; set; }
        public bool ContainsItemsWithDeprecatedBasemaps { get; set; }
        public bool ContainsItemsWithBrokenUrl { get; set; }
        public bool ContainsItemsWithNoOperationalLayers { get; set; }

        public List<string> Tags { get; set; }
    }
}
