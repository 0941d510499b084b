/*
 * Describes one row of the data store tree, whose TreeItemType says whether it is a data store,
 * table, field or service.
 */
using System.Collections.ObjectModel;

namespace gardaNix.PortalGenius.Desktop.Controls.DataStoreInformation.Domain
{
    internal class DataStoreInformation
    {
        public DataStoreInformation()
        {

            RelatedInformation = new ObservableCollection<DataStoreInformation>();
           

            // Field name, type and domain start as 'unknown', which the display converter hides
            // for Field domains. Title and TableName start null. TreeItemType defaults to
            // DataStore because that is the enum's zero value.
            FieldName = "unknown";
            FieldType = "unknown";
            Domain = "unknown";
        }

       
        public string Title { get; set; }

        public ObservableCollection<DataStoreInformation> RelatedInformation { get; set; }

        public string TableName { get; set; }

        public string FieldName { get; set; }

        public string FieldType { get; set; }

        public string Domain { get; set; }
        internal TreeItemType TreeItemType { get; set; }
    }
}
