/*
 * Shared base for PortalGeniusLayer and PortalGeniusTable. It holds record and attachment counts,
 * attachment size, last edit time, the field list, key field names and a versioning flag. Fields
 * is not initialized, so it stays null until assigned.
 */
using System.Collections.Generic;


namespace gardaNix.PortalGenius.Domain
{
    public abstract class PortalGeniusTableOrLayerBase
    {
        /// <summary>
        /// Computed on each read: an AttachmentsCount of 0 or below gives false, and 1 or more
        /// gives true.
        /// </summary>
        public bool HasAttachments
        {
            get { return AttachmentsCount > 0; }
        }

        public int AttachmentsCount { get; set; }

        public long AttachmentsSize { get; set; }
        public int RecordCount { get; set; }

        public System.DateTime LastEdit { get; set; }
        public List<PortalGeniusServiceItemField> Fields { get; set; }

        public string GlobalIdField { get; set; }
        public string ObjectIdField { get; set; }
        public string Name { get; set; }
        public bool IsDataVersioned { get; set; } 
        public string TypeIdField { get; set; }
        public string UniqueField { get; set; }
    }
}
