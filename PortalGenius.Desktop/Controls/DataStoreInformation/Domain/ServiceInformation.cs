/*
 * Holds one service row built from a PortalGeniusItem, copying its id, title, view flag and type.
 * The constructor does not set DataStore or TableName, which the services filter compares against
 * the selected tree item.
 */
using gardaNix.PortalGenius.Domain;

namespace gardaNix.PortalGenius.Desktop.Controls.DataStoreInformation.Domain
{
    public class ServiceInformation
    {
        public ServiceInformation(PortalGeniusItem item)
        {
            Id = item.Id;
            ServiceName = item.Title;
            IsView = item.IsView;
            Type = item.Type;
        }

        public string Id { get; set; }

        public string ServiceName { get; set; }

        public PortalGeniusItemType Type { get; set; }

        public string DataStore { get; set; }

        public string TableName { get; set; }
        public bool IsView { get; set; }

      
    }
}
