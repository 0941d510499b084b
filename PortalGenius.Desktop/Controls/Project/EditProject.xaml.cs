/*
 * Code-behind for a Syncfusion chromeless window whose constructor only loads its XAML;
 * EditProjectDialog passes an instance of it to DialogBase.
 */
using gardaNix.PortalGenius.Desktop.Controls.Dialogs;
using Syncfusion.Windows.Shared;
using gardaNix.PortalGenius.Desktop.Controls.Project.ViewModels;
using gardaNix.PortalGenius.Desktop.Messages;

namespace gardaNix.PortalGenius.Desktop.Controls.Project
{
    /// <summary>
    /// Interaction logic for EditProject.xaml
    /// </summary>
    internal partial class EditProject : ChromelessWindow
    {
        public EditProject()
        {
            InitializeComponent();
        }
    }
}
