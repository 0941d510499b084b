/*
 * Supplies a dialog whose content is a new BasemapsOverview control, handed to the DialogBase
 * constructor.
 */
using gardaNix.PortalGenius.Desktop.Controls.Dialogs;

namespace gardaNix.PortalGenius.Desktop.Controls.Basemaps
{
    public class BasemapsDialog : DialogBase
    {
        public BasemapsDialog() : base(new BasemapsOverview())
        {
        }
    }
}
