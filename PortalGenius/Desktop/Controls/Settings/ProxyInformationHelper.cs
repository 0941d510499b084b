/*
 * Rebuilds the shared proxy information from the stored settings and registers it as the container
 * singleton. An instance already registered is reused and updated in place. When proxy use is
 * missing or false, all of its fields are cleared instead.
 */
using System.Linq;
using System.Reflection;
using log4net;
using MvvmCross;
using gardaNix.PortalGenius.Database;
using gardaNix.PortalGenius.Database.Domain;
using gardaNix.PortalGenius.Domain;
using gardaNix.PortalGenius.Library;

namespace gardaNix.PortalGenius.Desktop.Controls.Settings
{
	public class ProxyInformationHelper
	{
		private static readonly ILog _log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		public static void SetProxyInformation()
		{
			IPortalGeniusLocalDatabase database = Mvx.IoCProvider.Resolve<IPortalGeniusLocalDatabase>();
			// Reusing the registered object keeps earlier holders of it pointing at the updated
			// values.
			ProxyInformation info = Mvx.IoCProvider.CanResolve<ProxyInformation>() ? Mvx.IoCProvider.Resolve<ProxyInformation>() : new ProxyInformation();
			DatabaseSetting? setting = database.Settings.Find(SettingNames.ProxyUse);
			// A stored value other than "True" or "False" makes bool.Parse throw.
			if (setting != null && setting.Value != null && bool.Parse(setting.Value))
			{
				info.UseProxy = bool.Parse(setting.Value);
				info.Address = database.Settings.Find(SettingNames.ProxyAddress).Value;
				info.Port = database.Settings.Find(SettingNames.ProxyPort).Value;
				string addresses = database.Settings.Find(SettingNames.ExceptAddresses).Value;
				// An empty stored list, such as the "" saved when no bypass addresses remain,
				// becomes a null list rather than one empty entry.
				if (!string.IsNullOrEmpty(addresses))
				{
					info.ExceptAddresses = addresses.Split(";").ToList();
				}
				else
				{
					info.ExceptAddresses = null;
				}
			}
			else
			{
				info.UseProxy = false;
				info.Address = null;
				info.Port = null;
				info.ExceptAddresses = null;
			}

			_log.Debug(info.ToString());
			Mvx.IoCProvider.RegisterSingleton(info);
		}
	}
}
