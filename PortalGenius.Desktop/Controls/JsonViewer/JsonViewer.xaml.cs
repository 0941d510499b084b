/*
 * Code-behind for the chromeless Syncfusion window that shows the JSON viewer, and a dialog type
 * that wraps a new instance of it.
 */
using Syncfusion.Windows.Shared;
using gardaNix.PortalGenius.Desktop.Controls.Dialogs;

namespace gardaNix.PortalGenius.Desktop.Controls.JsonViewer
{
    public partial class JsonViewer : ChromelessWindow
    {
        public JsonViewer()
        {
            InitializeComponent();
        }
    }

    public class JsonViewerDialog : DialogBase
    {
        public JsonViewerDialog() : base(new JsonViewer()) { }
    }
}
