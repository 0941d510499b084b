/*
 * Kinds of URL or portal text that input validation distinguishes.
 */
using System;

namespace gardaNix.PortalGenius.Library.Enumerations
{
    public enum UrlType
    {
        /// <summary>
        /// The obsolete-as-error flag makes any reference to Unknown fail to compile, while 0 stays
        /// the default of unset fields.
        /// </summary>
        [Obsolete("is foutieve waarde dus mag niet in code gebruikt worden", true)]
        Unknown = 0,
        PortalName = 1,
        PortalUrl = 2,
        ArcGISServerUrl = 3,
        TokenUrl = 4
    }
}
