/*
 * Gives DialogBase a fresh LoadDataFromDatabase window at construction and adds no behaviour.
 */
using gardaNix.PortalGenius.Desktop.Controls.Dialogs;

namespace gardaNix.PortalGenius.Desktop.Controls.Project
{
  public class LoadDataFromDatabaseDialog : DialogBase
  {
    public LoadDataFromDatabaseDialog()
      : base(new LoadDataFromDatabase())
    {
    }
  }
}
