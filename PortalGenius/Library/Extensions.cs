/*
 * String and Uri extension helpers: IsValid checks user-entered portal and server text against the
 * character set allowed for its UrlType, and GetServiceType infers an item type from keywords in a
 * service URL.
 */
using System;
using gardaNix.PortalGenius.Domain;
using gardaNix.PortalGenius.Library.Enumerations;

namespace gardaNix.PortalGenius.Library
{
    public static class Extensions
    {


        /// <summary>
        /// Each kind allows a different extra character set on top of alphanumerics; URLs accept
        /// '-', '_', '.', '/' and ':'.
        /// </summary>
        public static bool IsValid(this string url, UrlType typeofUrl)
        {
            switch (typeofUrl)
            {
                case UrlType.TokenUrl:
                    return url.IsAlphaNumeric('-', '_', '.', '/', ':');
                case UrlType.ArcGISServerUrl:
                    return url.IsAlphaNumeric('-', '_', '.', '/', ':');
                case UrlType.PortalName:
                    // A portal name is a bare identifier, so the URL punctuation ('.', '/', ':')
                    // is rejected here.
                    return url.IsAlphaNumeric('-', '_');
                case UrlType.PortalUrl:
                    return url.IsAlphaNumeric('-', '_', '.', '/', ':');
                default:
                    // Unknown and any undefined enum value always fail validation.
                    return false;
            }
        }

        public static PortalGeniusItemType GetServiceType(this Uri url)
        {
            if (url == null || string.IsNullOrEmpty(url.AbsoluteUri))
            {
                return PortalGeniusItemType.Unknown;
            }

            // Lowercasing makes the keyword checks case-insensitive, so ".../MapServer" matches
            // "mapserver".
            var urlText = url.AbsoluteUri.ToLowerInvariant();

            //deze volgorde is van belang
            if (urlText.Contains("sceneserver"))
            {
                return PortalGeniusItemType.IntegratedMeshLayer;
            }

            if (urlText.Contains("featureserver"))
            {
                return PortalGeniusItemType.FeatureService;
            }

            if (urlText.Contains("mapserver"))
            {
                return PortalGeniusItemType.MapService;
            }

            return PortalGeniusItemType.Unknown;
        }

    }

}
