/*
 * Hands a newly created LoadProject window to DialogBase and adds nothing more.
 */
using gardaNix.PortalGenius.Desktop.Controls.Dialogs;

namespace gardaNix.PortalGenius.Desktop.Controls.Project
{
  public class LoadProjectDialog : DialogBase
  {
    public LoadProjectDialog()
      : base(new LoadProject())
    {
    }
  }
}
