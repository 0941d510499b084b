/*
 * Dialog whose content is a new RequestTrialLicense view passed to the DialogBase constructor.
 */
using gardaNix.PortalGenius.Desktop.Controls.Dialogs;

namespace gardaNix.PortalGenius.Desktop.Controls.Licensing
{
    public class RequestTrialLicenseDialog : DialogBase
    {
        public RequestTrialLicenseDialog() : base(new RequestTrialLicense())
        {

        }
    }
}
