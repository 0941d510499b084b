/*
 * Holds what one portal project needs: its name and type, login details, and the portal's address,
 * type and version. It also keeps the gathered content in Data, plus notifications and categories.
 * The access token is kept in a SecureString and converted on each get and set. The refresh token
 * and user name remain plain strings. Notifications and Categories are never initialized here, so
 * they start null.
 */
using System;
using System.Collections.Generic;
using System.Security;
using gardaNix.PortalGenius.Domain.ArcGIS;


namespace gardaNix.PortalGenius.Domain
{
    public class PortalGeniusProject
    {
        /// <summary>
        /// A public static field that is not readonly, so any code can reassign it for every
        /// project.
        /// </summary>
        public static DateTime DefaultLoginDate = new DateTime(1979, 10, 24);

        private SecureString _accessToken;

        public string Name { get; set; }

        public PortalGeniusProjectType ProjectType { get; set; }

        public string UserName { get; set; }
        public SecureString Password { get; set; }

        /// <summary>
        /// The plain text is stored only in the SecureString field; each read converts it back to a
        /// regular string.
        /// </summary>
        public string AccessToken
        {
            // Reads as an empty string while no token has been set.
            get { return _accessToken.ToUnsecureString(); }
            set { _accessToken = value.ToSecureString(); }
        }

        /// <summary>
        /// Unlike AccessToken, this is kept as a plain string.
        /// </summary>
        public string RefreshToken { get; set;}

        public bool IsAnonymousLogin { get; set; }

        public bool IsDummy { get; set; }
        public PortalGeniusPortalContent Data { get; set; }

        public string ExportDataDirectory { get; set; }

        public string PortalGeniusDesktopProductVersion { get; set; }
        public Uri PortalUri { get; set; }
        public ArcGISPortalType PortalType { get; set; }
        public bool CanSyncDataManually { get; set; }
        public List<Notification> Notifications { get; set; }
 
        public int Id { get; set; }

        public bool RefreshTokenIsExpired { get; set; }
        
        public Version PortalVersion { get; set; }

        public List<string> Categories { get; set; }
    }
}
