/*
 * Code-behind for the chromeless FillGridsDialogUI window; the constructor only loads the content
 * declared in XAML.
 */
using Syncfusion.Windows.Shared;

namespace gardaNix.PortalGenius.Desktop.Dialogs
{
    /// <summary>
    /// Interaction logic for FillGridsDialogUI.xaml
    /// </summary>
    public partial class FillGridsDialogUI : ChromelessWindow
    {
        public FillGridsDialogUI()
        {
            InitializeComponent();
        }
    }
}
