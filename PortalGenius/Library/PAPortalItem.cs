/*
 * The type is marked obsolete as an error, so any code that references it fails to compile.
 */
using System;

namespace gardaNix.PortalGenius.Library
{
    [Obsolete("niet meer gebruiken PGEntity of iets anders gebruiken, deze code komt uit Portal Analyzer en is nog niet overgezet naar mogelijk andere structuur in Portal Genius", true)]
    public class PAPortalItem
    {
        public PAPortalItem ServiceUrl { get; set; }

    }
}
