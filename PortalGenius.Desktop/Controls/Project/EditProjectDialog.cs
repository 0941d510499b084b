/*
 * Passes a newly built EditProject window to the DialogBase constructor and adds nothing else.
 */
using gardaNix.PortalGenius.Desktop.Controls.Dialogs;

namespace gardaNix.PortalGenius.Desktop.Controls.Project
{
    internal class EditProjectDialog : DialogBase
    {
        public EditProjectDialog()
            : base(new EditProject())
        {
        }
    }
}
