/*
 * Dialog type that MainWindowViewModel shows with ShowCustom; it hands a new FillGridsDialogUI
 * window to DialogBase.
 */
using System.Windows;
using MvvmDialogs.Behaviors;
using MvvmDialogs.FrameworkDialogs.FolderBrowser;
using Syncfusion.Windows.Shared;
using gardaNix.PortalGenius.Desktop.Controls.Dialogs;

namespace gardaNix.PortalGenius.Desktop.Dialogs;

internal class FillGridsDialog : DialogBase
{
    public FillGridsDialog() : base(new FillGridsDialogUI())
    {
    }
}
