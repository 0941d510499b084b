/*
 * Holds the last edit date as a nullable stamp that stays null when none was given.
 */
namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    public class EditingInfo
    {
        #region Properties

        public long? LastEditDate { get; set; }
        #endregion
    }
}
