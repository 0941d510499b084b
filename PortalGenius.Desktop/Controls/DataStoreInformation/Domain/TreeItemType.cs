/*
 * Kinds of tree rows; the DataStore and Table values also serve as starting columns for cell
 * merging.
 */
namespace gardaNix.PortalGenius.Desktop.Controls.DataStoreInformation.Domain
{
    internal enum TreeItemType
    {
        Unknown = -1,
        DataStore = 0,
        Table = 1,
        Field = 2,
        Service = 3
    }
}
