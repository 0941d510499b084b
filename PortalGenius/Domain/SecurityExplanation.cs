using System;
using System.Text.Json.Serialization;

namespace gardaNix.PortalGenius.Domain
{
    [Obsolete("24-05-2021 deze analyse is vervallen", true)]
    public enum SecurityExplanation
    {
        /// <summary>
        /// If for some reason the security analysis will fail
        /// </summary>
        Unknown,
        /// <summary>
        /// This enum is obsolete as an error, so nothing can reference these values.
        /// </summary>
        UnsecureHyperlink,
        UnsecureDependencyOrReference,
        UnsecureServiceUrl
    }
}
