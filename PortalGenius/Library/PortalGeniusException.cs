using System;
using log4net;

namespace gardaNix.PortalGenius.Library
{
    /// <summary>
    /// Represents errors that occur during portal analysis.
    /// </summary>
    public class PortalGeniusException : Exception
    {
        /// <summary>
        /// The logger is shared by all instances.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public PortalGeniusException(string message)
        : base(message)
        {
            // Every construction writes the message to the error log, even if the exception is
            // later caught.
            _log.Error(message);
        }
    }
}
