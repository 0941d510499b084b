using System;

namespace gardaNix.PortalGenius.Domain.ArcGIS
{
    /// <summary>
    /// Niet ondersteund: ArcGIS Server only, en Ecas Portal
    /// </summary>
    public enum ArcGISPortalType
    {
        /// <summary>
        /// Using Unknown gives only a warning here, not a build error.
        /// </summary>
        [Obsolete("is foutieve waarde dus mag niet in code gebruikt worden")]
        Unknown = 0,
        ArcGISOnline,
        ArcGISEnterprise,
        Server
    }
}
