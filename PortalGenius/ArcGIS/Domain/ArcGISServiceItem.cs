/*
 * Abstract base for service layers and tables. It holds shared identity, editing and field
 * metadata plus attachments, and its ToString gives the id and name.
 */
using System.Collections.Generic;
using System.Text;

namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    internal abstract class ArcGISServiceItem : IArcGISServiceItem
    {
        protected ArcGISServiceItem()
        {
            // An Id of -1 marks an item whose Id has not been set. Fields and Attachments start as
            // empty lists.
            Id = -1;
            Fields = new List<FieldInformation>();
            Attachments = new List<ArcGISAttachment>();
        }

        #region Properties
        public int Id { get; set; }
        public string Name { get; set; }
        public EditingInfo EditingInfo { get; set; }
        public bool IsDataVersioned { get; set; }
        public bool HasAttachments { get; set; }
        public bool HasM { get; set; }
        public bool HasZ { get; set; }
        public string GlobalIdField { get; set; }
        public string ObjectIdField { get; set; }
        public UniqueIdFieldInformation UniqueIdField { get; set; }
        public string TypeIdField { get; set; }
        public List<FieldInformation> Fields { get; set; }
        public int RecordCount { get; set; }
        public List<ArcGISAttachment> Attachments { get; set; }
        #endregion

        #region Overrides
        public override string ToString()
        {
            // For example, Id 3 and Name "Roads" give "3" and "Roads", each followed by a line
            // break. A null Name adds just the line break.
            StringBuilder result = new StringBuilder();

            result.AppendLine(Id.ToString());
            result.AppendLine(Name);

            return result.ToString();
        }
        #endregion
    }
}
