/*
 * One editable bypass address, bindable so each list row reports its own edits.
 */
using MvvmCross.ViewModels;

namespace gardaNix.PortalGenius.Desktop.Controls.Settings;

internal class ProxyBypassAddress : MvxViewModel
{
	private string? _address;

	public string? Address
	{
		get => _address;
		set => SetProperty(ref _address, value);
	}
}
