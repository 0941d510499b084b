/*
 * Passes a freshly built NewProject window to the DialogBase constructor and adds nothing else.
 */
using gardaNix.PortalGenius.Desktop.Controls.Dialogs;

namespace gardaNix.PortalGenius.Desktop.Controls.Project
{
    internal class NewProjectDialog : DialogBase
    {
        public NewProjectDialog()
            : base(new NewProject())
        {
        }
    }
}
