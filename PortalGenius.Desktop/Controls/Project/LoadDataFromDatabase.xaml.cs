/*
 * Public chromeless window whose code-behind only runs InitializeComponent;
 * LoadDataFromDatabaseDialog creates one and hands it to DialogBase.
 */
using Syncfusion.Windows.Shared;
using gardaNix.PortalGenius.Desktop.Controls.Project.ViewModels;

namespace gardaNix.PortalGenius.Desktop.Controls.Project
{
  /// <summary>
  /// Interaction logic for LoadDataFromDatabase.xaml
  /// </summary>
  public partial class LoadDataFromDatabase : ChromelessWindow
  {
    public LoadDataFromDatabase()
    {
      InitializeComponent();
    }
  }
}
