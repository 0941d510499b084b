/*
 * Pairs a chromeless window that loads its XAML markup with a dialog type that passes a fresh
 * instance of that window to DialogBase.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;
using Syncfusion.Windows.Shared;
using gardaNix.PortalGenius.Desktop.Controls.Dialogs;

namespace gardaNix.PortalGenius.Desktop.Controls.Portal;

[ExcludeFromCodeCoverage]
partial class EditPortal : ChromelessWindow
{
    public EditPortal () {
        InitializeComponent();

    }
}

[ExcludeFromCodeCoverage]
class EditPortalDialog : DialogBase
{
    public EditPortalDialog() : base(new EditPortal())
    {

    }
}
