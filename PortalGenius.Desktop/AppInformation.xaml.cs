/*
 * Code-behind for the application information view, bound to its own new AppInformationViewModel.
 */
using System.Windows.Controls;
using gardaNix.PortalGenius.Desktop.ViewModels;

namespace gardaNix.PortalGenius.Desktop
{
    
    internal partial class AppInformation
    {
        public AppInformation()
        {
            InitializeComponent();
            DataContext = new AppInformationViewModel();
        }
    }
}
