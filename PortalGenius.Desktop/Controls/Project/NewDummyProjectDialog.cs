/*
 * Builds a NewDummyProject window and gives it to the DialogBase constructor, with no further
 * logic.
 */
using gardaNix.PortalGenius.Desktop.Controls.Dialogs;

namespace gardaNix.PortalGenius.Desktop.Controls.Project
{
  internal class NewDummyProjectDialog : DialogBase
  {
    public NewDummyProjectDialog()
      : base(new NewDummyProject())
    {
    }
  }
}
