/*
 * Holds version, file version and Windows details and prints them as a text block.
 */
using System.Text;

namespace gardaNix.PortalGenius.Domain
{
    public class PortalGeniusVersionInformation
    {
        /// <summary>
        /// example:2022.0.2202.1006
        /// </summary>
        public string VersionInformation { get; set; }
        public string FileVersion { get; set; }
        public string WindowsInformation { get; set; }

        public override string ToString()
        {
            var retval = new StringBuilder();
            // Two leading blank lines separate the block from preceding text; the result also ends
            // with a newline, as nothing is trimmed.
            retval.AppendLine();
            retval.AppendLine();
            retval.AppendLine($"Portal Genius: {VersionInformation}");
            retval.AppendLine($"file version: {FileVersion}");
            retval.AppendLine($"Windows platform: {WindowsInformation}");
            return retval.ToString();
        }
    }
}
