/*
 * Database keys under which the proxy settings are saved and read back.
 */
namespace gardaNix.PortalGenius.Library;

internal class SettingNames
{
	public static string ProxyUse = "useproxy";
	public static string ProxyAddress = "proxyaddress";
	public static string ProxyPort = "proxyport";
	public static string ExceptAddresses = "proxybypasslocaladdresses";
}
