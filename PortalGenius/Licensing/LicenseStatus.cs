/*
 * Availability level a license grants the analyzer; SetStatus assigns all but Unknown.
 */
using System.ComponentModel.DataAnnotations;

namespace gardaNix.PortalGenius.Licensing;

public enum LicenseStatus
{
    Unknown,
    Unavailable,
    Limited,
    Available
}
