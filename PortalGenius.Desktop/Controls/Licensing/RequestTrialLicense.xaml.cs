/*
 * Code-behind for the trial request view, which sets a new RequestTrialLicenseViewModel as its
 * DataContext.
 */
using Syncfusion.Windows.Shared;

namespace gardaNix.PortalGenius.Desktop.Controls.Licensing
{
    public partial class RequestTrialLicense
    {
        public RequestTrialLicense()
        {
            InitializeComponent();
            DataContext = new ViewModels.RequestTrialLicenseViewModel();
        }
    }
}
