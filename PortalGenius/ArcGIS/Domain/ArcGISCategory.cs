/*
 * A titled category node whose Categories list holds child nodes of the same type, forming a tree.
 */
using System.Collections.Generic;

namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    public class ArcGISCategory
    {
        #region Properties
        public string Title { get; set; }
        public List<ArcGISCategory> Categories { get; set; }
        #endregion
    }
}
