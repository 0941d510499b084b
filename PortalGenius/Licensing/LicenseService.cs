/*
 * Implements the license contract with no storage: GetLicense returns null and the other two
 * members throw NotImplementedException.
 */
using log4net;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;

namespace gardaNix.PortalGenius.Licensing
{
    /// <summary>
    /// The true argument makes any reference to this type a compile error instead of a warning.
    /// </summary>
    [Obsolete("niet gebruiken want is niet afgerond", true)]
    public class LicenseService : ILicenseService
    {
        private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public PortalGeniusLicense GetLicense()
        {
            return null;
        }

        public void SetLicense(string filename)
        {
            throw new NotImplementedException();
        }

        public void RemoveLicense()
        {
            throw new NotImplementedException();
        }
    }
}
