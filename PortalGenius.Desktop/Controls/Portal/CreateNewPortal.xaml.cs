/*
 * Pairs a chromeless window that loads its XAML markup with a dialog type whose constructor hands
 * a new instance of that window to DialogBase.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;
using Syncfusion.Windows.Shared;
using gardaNix.PortalGenius.Desktop.Controls.Dialogs;

namespace gardaNix.PortalGenius.Desktop.Controls.Portal;

[ExcludeFromCodeCoverage]
partial class CreateNewPortal : ChromelessWindow
{
    public CreateNewPortal () {
        InitializeComponent();

    }
}

[ExcludeFromCodeCoverage]
class CreateNewPortalDialog : DialogBase
{
    public CreateNewPortalDialog() : base(new CreateNewPortal())
    {

    }
}
