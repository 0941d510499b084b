/*
 * Turns JSON text into a component version object, returning null when the text fails the validity
 * check or any field cannot be read or cast. The VersionNumber property is excluded from JSON
 * serialization, so its value is built by hand from nested major, minor and build fields.
 */
using Newtonsoft.Json;
using System;
using System.Reflection;
using gardaNix.PortalGenius.Library;

namespace gardaNix.PortalGenius.Versioning
{
    public class PortalGeniusComponentVersion
    {
        public PortalGeniusComponent Component { get; set; }
        public DateTime ReleaseDate { get; set; }
        [JsonIgnore]
        public Version VersionNumber { get; set; }
        public bool PreRelease { get; set; }

        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        internal static PortalGeniusComponentVersion FromJson(string jsonData)
        {
            if (jsonData.IsValidJson<PortalGeniusComponentVersion>())
            {
                try
                {
                    dynamic data = JsonConvert.DeserializeObject(jsonData);

                    // Only three parts are read, so Revision stays -1; a missing field or a
                    // non-integer value throws and ends in the catch below.
                    var versionNumber = new Version((int)data.versionNumber.major, (int)data.versionNumber.minor, (int)data.versionNumber.build);

                    return new PortalGeniusComponentVersion()
                    {
                        VersionNumber = versionNumber,
                        PreRelease = (bool)data.preRelease,
                        ReleaseDate = (DateTime)data.releaseDate,
                        Component = (PortalGeniusComponent)data.component
                    };

                }
                catch
                {
                    _log.Error("data from the BrineNor Administration Portal versioning-service is not correct");
                }
            }


            // Reached when validation fails or an exception was logged.
            return null;
        }
    }
}
