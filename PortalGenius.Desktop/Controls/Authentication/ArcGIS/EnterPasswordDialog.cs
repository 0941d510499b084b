/*
 * Dialog that hosts a new EnterPassword control, handed to DialogBase as its content.
 */
using System.Windows;
using System.Windows.Controls;
using gardaNix.PortalGenius.Desktop.Controls.Dialogs;

namespace gardaNix.PortalGenius.Desktop.Controls.Authentication.ArcGIS;

public class EnterPasswordDialog : DialogBase
{
    public EnterPasswordDialog() : base(new EnterPassword())
    {
    }
}
