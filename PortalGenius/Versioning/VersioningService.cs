using System;
using System.Reflection;
using gardaNix.PortalGenius.Library;

namespace gardaNix.PortalGenius.Versioning
{
    public interface IVersioningService
    {
        /// <summary>
        /// Determines whether a newer version of the given component is available.
        /// </summary>
        bool NewerVersionAvailable(PortalGeniusComponent component);
    }

    /// <summary>
    /// Communicates with the BrineNor administration-portal to request 
    /// versioning-information of several 
    /// PortalGenius-components.
    /// </summary>
    public class VersioningService : IVersioningService
    {
        private readonly IAdministrationPortal _administrationPortal;
        public VersioningService(IAdministrationPortal administrationPortal)
        {
            _administrationPortal = administrationPortal;
        }

        /// <summary>
        /// Returns false when the portal reply is missing or unreadable, so a bad reply never
        /// reports an update.
        /// </summary>
        public bool NewerVersionAvailable(PortalGeniusComponent component)
        {
            var currentVersion = GetCurrentVersion(); // version of the assembly
            var latestVersion = GetLatestVersion(component)?.VersionNumber;
            // Checked before comparing so a failed lookup is treated as no update.
            if (latestVersion == null) return false;

            // Pre-release entries are compared like any other release here.
            return latestVersion > currentVersion;
        }

        /// <summary>
        /// Gets the latest-version available on 
        /// administration-portal
        /// </summary>
        private PortalGeniusComponentVersion GetLatestVersion(PortalGeniusComponent component)
        {
            // The component enum's name is placed unescaped into the query string.
            return PortalGeniusComponentVersion.FromJson(_administrationPortal.GetJsonData(url: $"/releases/latest?component={component}"));
        }

        private Version GetCurrentVersion()
        {
            // Reads the version of the assembly holding this service, not of the entry
            // application.
            return Assembly.GetExecutingAssembly()
                    .GetName()
                    .Version;
        }
    }
}
