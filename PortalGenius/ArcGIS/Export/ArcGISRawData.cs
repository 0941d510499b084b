/*
 * Holds serialized JSON text per entity, keyed by id, in three dictionaries created empty so
 * callers can add or iterate at once.
 */
using System.Collections.Generic;

namespace gardaNix.PortalGenius.ArcGIS.Export
{
    public class ArcGISRawData
    {
        public ArcGISRawData()
        {
            Users = new Dictionary<string, string>();
            Items = new Dictionary<string, string>();
            Groups = new Dictionary<string, string>();
        }

        public Dictionary<string, string> Users { get; set; }
        public Dictionary<string, string> Items { get; set; }
        public Dictionary<string, string> Groups { get; set; }      
    }
}
