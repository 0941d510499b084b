/*
 * Hosts the URL search box and gives each instance its own UrlFilterViewModel as DataContext.
 */
using System.Windows.Controls;

using gardaNix.PortalGenius.Desktop.Controls.AdvancedFilters.ViewModels;

namespace gardaNix.PortalGenius.Desktop.Controls.AdvancedFilters.UrlFilter
{
    public partial class UrlFilter : UserControl
    {
        public UrlFilter()
        {
            InitializeComponent();
            DataContext = new UrlFilterViewModel();
        }
    }
}
