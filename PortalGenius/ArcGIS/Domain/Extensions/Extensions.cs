/*
 * Uri helpers for service layer URLs whose last path segment is a layer number, as in
 * ".../MapServer/0". IsSingleLayer tests for such a URL, GetSingleLayerId reads the number, and
 * GetServiceUrlOfSingleLayer cuts it off to leave the service URL.
 */
using System;
using System.Linq;
using C = gardaNix.Extensions;

namespace gardaNix.PortalGenius.ArcGIS.Domain.Extensions
{
    public static class Extensions
    {
        /// <summary>
        /// int.Parse throws when the last segment is not digits, so IsSingleLayer should be checked
        /// first.
        /// </summary>
        public static int GetSingleLayerId(this Uri serviceUri)
        {
            return int.Parse(serviceUri.Segments.Last());
        }

        public static bool IsSingleLayer(this Uri serviceUri)
        {
            // Relative Uris return false here because Uri.Segments throws for them.
            if (serviceUri == null || !serviceUri.IsAbsoluteUri)
                return false;

            return C.IsNumeric(serviceUri.Segments.Last());
        }

        public static Uri GetServiceUrlOfSingleLayer(this Uri serviceUri)
        {
            if (serviceUri == null)
                return null;

            // Only the "/" + last segment at the end of the path is removed.
            // Example: ".../MapServer/0" gives ".../MapServer".
            string lastSegment = serviceUri.Segments.Last();

            // Because the cut is measured from the end of GetLeftPart(Path), a query string
            // survives: ".../MapServer/0?f=json" gives ".../MapServer?f=json".
            return new Uri(serviceUri.AbsoluteUri.Remove(serviceUri.GetLeftPart(UriPartial.Path).Length - lastSegment.Length - 1, lastSegment.Length + 1));
        }
    }
}
