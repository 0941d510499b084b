/*
 * Three query states; Unfiltered is first and so the default value.
 */
namespace gardaNix.PortalGenius.ArcGIS
{
	public enum QueryState
	{
		Unfiltered,
		Unmodified,
		CreatedOrModified
	}
}
