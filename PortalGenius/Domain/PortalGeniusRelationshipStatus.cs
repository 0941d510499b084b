using System;

namespace gardaNix.PortalGenius.Domain
{
    public enum PortalGeniusRelationshipStatus
    {
        Unknown = 0,
        Ok,
        /// <summary>
        /// These members cannot be used, but they still take numbers 2 and 3, so later members keep
        /// their values.
        /// </summary>
        [Obsolete("30-05-2021: nog niet gebruiken", true)]
        ReferenceMissing,
        [Obsolete("30-05-2021: nog niet gebruiken", true)]
        DependencyMissing,
        /// <summary>
        /// No ServiceDefinition object related to Item detected. Because recording stops at standard security Group or ArcGIS organisation portal limit.
        /// </summary>
        ServiceDefinitionMissing,
        /// <summary>
        /// Bij een item is er een apparte boolean uit het json bestand, deze boolean kan false zijn. Dan is er geen url terug te vinden, omdat deze niet publiek toegankelijk is.
        /// Hier ISI wel een relatie mee.
        /// </summary>
        ServiceMissing,
        ServiceBroken,
        /// <summary>
        /// One or more related Item's could not be accesed due to security restrictions.
        /// </summary>
        ReferenceCouldBeMissing,
        /// <summary>
        /// One or more Dependency related Item's could not be accesed due to security restrictions.
        /// </summary>
        DependencyCouldBeMissing
    }
}
