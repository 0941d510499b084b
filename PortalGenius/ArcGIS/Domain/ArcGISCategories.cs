/*
 * Wraps the category schema, a list of top-level ArcGISCategory nodes that stays null when absent.
 */
using System.Collections.Generic;

namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    public class ArcGISCategories
    {
        public List<ArcGISCategory> CategorySchema { get; set; }
    }
}
