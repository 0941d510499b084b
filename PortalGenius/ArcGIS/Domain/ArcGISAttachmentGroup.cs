/*
 * One group of attachments. AttachmentInfos starts as an empty list, so a group whose JSON lacks
 * attachments still has a usable list.
 */
using System.Collections.Generic;

namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    internal class ArcGISAttachmentGroup
    {
        #region Constructor
        public ArcGISAttachmentGroup()
        {
            AttachmentInfos = new List<ArcGISAttachment>();
        }
        #endregion

        #region Properties
        public List<ArcGISAttachment> AttachmentInfos { get; set; }
        #endregion
    }
}
