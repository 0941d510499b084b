/*
 * Project kinds; using the zero value Unknown is a compile error.
 */
using System;

namespace gardaNix.PortalGenius.Domain
{
    public enum PortalGeniusProjectType
    {
        [Obsolete("is foutieve waarde dus mag niet in code gebruikt worden", true)]
        Unknown = 0,
        Analyzer
    }
}
