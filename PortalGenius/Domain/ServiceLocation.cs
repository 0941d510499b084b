using System;

namespace gardaNix.PortalGenius.Domain
{
    /// <summary>
    /// Locatie van server.
    /// Hosted bij serverType AGOL, want dan hosting site of tilesserver
    /// </summary>
    public enum ServiceLocation
    {
        /// <summary>
        /// Unknown is zero. ArcGISServer cannot be used in code.
        /// </summary>
        Unknown = 0,
        External,
        Hosted,
        [Obsolete("05-06-2021: nog niet in gebruik, dus nergens gebruiken", true)]
        ArcGISServer
    }
}
