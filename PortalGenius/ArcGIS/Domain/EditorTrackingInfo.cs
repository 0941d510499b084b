/*
 * Groups the flags for editor tracking, ownership access control, and query, update and delete
 * permission for other and anonymous users. Each flag defaults to false.
 */
namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    internal class EditorTrackingInfo
    {
        #region Properties
        public bool EnableEditorTracking { get; set; }
        public bool EnableOwnershipAccessControl { get; set; }
        public bool AllowOthersToQuery { get; set; }
        public bool AllowOthersToUpdate { get; set; }
        public bool AllowOthersToDelete { get; set; }
        public bool AllowAnonymousToQuery { get; set; }
        public bool AllowAnonymousToUpdate { get; set; }
        public bool AllowAnonymousToDelete { get; set; }
        #endregion
    }
}
