/*
 * Kind of license; Trial and Licensed get different expiry warning windows.
 */
namespace gardaNix.PortalGenius.Licensing;

public enum LicenseType
{
    Unknown,

    Trial,

    Licensed
}
