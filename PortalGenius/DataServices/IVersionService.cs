/*
 * Contract for reporting the version of the running desktop product.
 */
using System;

namespace gardaNix.PortalGenius.DataServices
{
    public interface IVersionService
    {
        Version CurrentPortalGeniusDesktopProductVersion { get; }
    }
}
