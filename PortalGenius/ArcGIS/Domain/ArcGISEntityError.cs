/*
 * Immutable error message that is set once through the constructor and exposed through a get-only
 * property.
 */
namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    public class ArcGISEntityError
    {
        #region Properties
        public string ErrorMessage { get; }
        #endregion

        #region Constructor
        public ArcGISEntityError(string errorMessage)
        {
            ErrorMessage = errorMessage;
        }
        #endregion
    }
}
