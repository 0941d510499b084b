/*
 * Code-behind for the settings control: it resolves the local database from the MvvmCross
 * container and binds the control to a new settings view model built on it.
 */
using System.Windows.Controls;
using MvvmCross;
using gardaNix.PortalGenius.Database;
using gardaNix.PortalGenius.Desktop.Controls.Settings.ViewModel;

namespace gardaNix.PortalGenius.Desktop.Controls.Settings;

/// <summary>
/// Interaction logic for Settings.xaml
/// </summary>
public partial class Settings : UserControl
{
	public Settings()
	{
		InitializeComponent();

		var databaseService = Mvx.IoCProvider.Resolve<IPortalGeniusLocalDatabase>();

		DataContext = new SettingsViewModel(databaseService);
	}
}
