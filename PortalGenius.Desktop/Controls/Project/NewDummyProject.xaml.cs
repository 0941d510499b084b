/*
 * Code-behind for a Syncfusion chromeless window; its constructor only runs InitializeComponent,
 * and NewDummyProjectDialog passes an instance of it to DialogBase.
 */
using System.Windows;
using gardaNix.PortalGenius.Desktop.Controls.Dialogs;
using Syncfusion.Windows.Shared;
using gardaNix.PortalGenius.Desktop.Controls.Project.ViewModels;
using gardaNix.PortalGenius.Desktop.Messages;

namespace gardaNix.PortalGenius.Desktop.Controls.Project
{
  /// <summary>
  /// Interaction logic for NewDummyProject.xaml
  /// </summary>
  internal partial class NewDummyProject : ChromelessWindow
  {
    public NewDummyProject()
    {
      InitializeComponent();
    }
  }
}
