using System.Runtime.InteropServices;

namespace gardaNix.Library
{
    /// <summary>
    /// Describes the operating system the program runs on.
    /// </summary>
    public class SystemInformationHelper
    {
        public string WindowsVersionName { get; } = RuntimeInformation.OSDescription;

        public string Architecture { get; } = RuntimeInformation.OSArchitecture.ToString();

        public int BuildNumber { get; } = Environment.OSVersion.Version.Build;
    }
}
