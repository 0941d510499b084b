/*
 * Supplies version data from two sources. The interface property reads the entry (startup)
 * assembly, while GetVersionInformation reads the assembly containing this code, its file version
 * resource, and Windows details from SystemInformationHelper.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using gardaNix.Library;
using gardaNix.PortalGenius.DataServices;
using gardaNix.PortalGenius.Domain;

namespace gardaNix.PortalGenius.Library.Services
{
    public class VersionService : IVersionService
    {
        #region Properties

        public Version CurrentPortalGeniusDesktopProductVersion
        {
            get
            {
                var assemblyVersion = Assembly.GetEntryAssembly().GetName().Version;
                return new Version(assemblyVersion.Major, assemblyVersion.Minor, assemblyVersion.Revision);
            }
        }

        #endregion

        #region Methods

        public PortalGeniusVersionInformation GetVersionInformation()
        {
            #region version met onderdelen
            var version = Assembly.GetExecutingAssembly().GetName().Version;
            var systemInformation = new SystemInformationHelper();
            #endregion
            // VersionInformation is Major.Minor.Build in parentheses, e.g. "(2.3.4)", and
            // WindowsInformation puts name, architecture and build number on separate lines.
            return new PortalGeniusVersionInformation
            {
                VersionInformation = @$"({version.Major}.{version.Minor}.{version.Build})",
                FileVersion = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion,
                WindowsInformation = $@"{systemInformation.WindowsVersionName}{System.Environment.NewLine}{systemInformation.Architecture}{System.Environment.NewLine}build {systemInformation.BuildNumber}"
            };
        }

        #endregion
    }
}
