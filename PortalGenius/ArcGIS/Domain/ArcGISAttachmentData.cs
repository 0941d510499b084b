/*
 * Top-level container for attachment groups. The list starts empty, so callers can add to it or
 * loop over it without a null check until something assigns null.
 */
using System.Collections.Generic;

namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    internal class ArcGISAttachmentData
    {
        #region Constructor
        public ArcGISAttachmentData()
        {
            AttachmentGroups = new List<ArcGISAttachmentGroup>();
        }
        #endregion

        #region Properties
        public List<ArcGISAttachmentGroup> AttachmentGroups { get; set; }
        #endregion
    }
}
