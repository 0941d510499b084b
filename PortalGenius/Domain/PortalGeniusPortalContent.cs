/*
 * Collects one portal's items, simplified items, users, groups and tags; PortalGeniusProject.Data
 * holds one of these.
 */
using System.Collections.Generic;


namespace gardaNix.PortalGenius.Domain
{
    public class PortalGeniusPortalContent
    {
        /// <summary>
        /// Items, Users and Groups start empty, but ItemsSimplified and Tags stay null until
        /// assigned.
        /// </summary>
        public PortalGeniusPortalContent()
        {
            Items = new List<PortalGeniusItem>();
            Users = new List<PortalGeniusUser>();
            Groups = new List<PortalGeniusGroup>();
        }

        public List<PortalGeniusItem> Items { get; set; }
        public List<PortalGeniusItemSimplified> ItemsSimplified { get; set; }
        public List<PortalGeniusUser> Users { get; set; }
        public List<PortalGeniusGroup> Groups { get; set; }
        public List<string> Tags { get; set;}
    }
}
