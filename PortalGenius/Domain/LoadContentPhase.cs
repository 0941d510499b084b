namespace gardaNix.PortalGenius.Domain
{
    /// <summary>
    /// Geeft aan wat er gaat gebeuren met de data bestanden die uit het portal zijn gehaald
    /// </summary>
    public enum LoadContentPhase
    {
        /// <summary>
        /// Uitgangspunt is niet de fasen opbouwen door Unknown naar een andere waarde te gaan, in te kunnen stellen. Echter in de praktijk werkt dit heel goed.
        /// </summary>
        Unknown = -1,
        /// <summary>
        /// Phases count up from zero in the order they run. Unknown sits below them at -1.
        /// </summary>
        LoadContentFromPortal = 0,
        SaveDataToTheDatabase,
        PerformAnalysis
    }
}
