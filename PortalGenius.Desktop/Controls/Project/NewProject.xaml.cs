/*
 * Code-behind for a Syncfusion chromeless window; its constructor only runs InitializeComponent,
 * and NewProjectDialog passes an instance of it to DialogBase.
 */
using System.Windows;
using gardaNix.PortalGenius.Desktop.Controls.Dialogs;
using Syncfusion.Windows.Shared;
using gardaNix.PortalGenius.Desktop.Controls.Project.ViewModels;
using gardaNix.PortalGenius.Desktop.Messages;

namespace gardaNix.PortalGenius.Desktop.Controls.Project
{
    /// <summary>
    /// Interaction logic for NewProject.xaml
    /// </summary>
    internal partial class NewProject : ChromelessWindow
    {
        public NewProject()
        {
            InitializeComponent();
        }
    }
}
