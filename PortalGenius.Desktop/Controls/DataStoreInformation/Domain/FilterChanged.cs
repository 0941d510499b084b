/*
 * A parameterless callback that a view model uses to make a grid reapply its filter.
 */
namespace gardaNix.PortalGenius.Desktop.Controls.DataStoreInformation.Domain
{
    internal delegate void FilterChanged();
}
