/*
 * Empty view model with only a parameterless constructor.
 */
using System.Diagnostics.CodeAnalysis;

namespace gardaNix.PortalGenius.Desktop.Controls.Portal.ViewModels;

[ExcludeFromCodeCoverage]
class EditPortalViewModel
{
    public EditPortalViewModel()
    {
    }
}
