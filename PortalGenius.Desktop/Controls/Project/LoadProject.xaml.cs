/*
 * Chromeless window whose code-behind only loads its XAML; LoadProjectDialog builds one and passes
 * it to DialogBase.
 */
using Syncfusion.Windows.Shared;
using gardaNix.PortalGenius.Desktop.Controls.Project.ViewModels;

namespace gardaNix.PortalGenius.Desktop.Controls.Project
{
  /// <summary>
  /// Interaction logic for LoadProject.xaml
  /// </summary>
  internal partial class LoadProject : ChromelessWindow
  {
    public LoadProject()
    {
      InitializeComponent();
    }
  }
}
