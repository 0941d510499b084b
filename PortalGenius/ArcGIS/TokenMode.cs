/*
 * Four token modes; Unknown is first and so the default value.
 */
namespace gardaNix.PortalGenius.ArcGIS
{
	public enum TokenMode
	{
		Unknown,
		None,
		PortalToken,
		ServerToken
	}
}
