/*
 * Pairs a code with its display name, both kept as strings.
 */
namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    public class CodedValue
    {
        #region Properties
        public string Code { get; set; }
        public string Name { get; set; }
        #endregion
    }
}
