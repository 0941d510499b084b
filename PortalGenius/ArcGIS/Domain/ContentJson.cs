/*
 * Holds either folders or an error from a content response. GetErrorMessage formats the error, or
 * returns null when there is none.
 */
using System.Collections.Generic;

namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    internal class ContentJson
    {
        public List<ArcGISFolder> Folders { get; set; }
        public ErrorDetails Error { get; set; }

        public string GetErrorMessage()
        {
            if (Error != null)
            {
                // For example, Code 400 and Message "Bad" give "error: 400 - Bad".
                return $"error: {Error.Code} - {Error.Message}";
            }

            return null;
        }
    }
}
