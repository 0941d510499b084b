/*
 * Wraps the ArcGISPortalLoginResult passed to the constructor; the get-only property makes it
 * read-only afterwards, and a null result is stored as given.
 */
using gardaNix.PortalGenius.ArcGIS;
namespace gardaNix.PortalGenius.Desktop.Messages;
public class LoginResultMessage {
    #region Constructor
    public LoginResultMessage(ArcGISPortalLoginResult result) {
        Result = result;
    }
    #endregion
    #region Properties
    public ArcGISPortalLoginResult Result { get; }
    #endregion
}
