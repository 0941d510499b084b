/*
 * EF Core row for the Projects table holding a project's name, type, portal, login data and stored
 * contents. Credentials come in several forms: ToPGEntity treats Password as encrypted text, the
 * access token lives only in memory as a SecureString, and EncryptedRefreshToken encrypts the
 * refresh token on request. ToPGEntity builds the domain PortalGeniusProject, leaving the
 * credential fields and Data out of the plain copy. RefreshTokenExpired counts whole elapsed days,
 * so a token 7 days and 23 hours old still gives 7 and is not expired.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Security;
using Microsoft.EntityFrameworkCore;
using gardaNix.PortalGenius.Domain;
using gardaNix.PortalGenius.Domain.ArcGIS;
using gardaNix.PortalGenius.Library;
using gardaNix.PortalGenius.Library.Services;

namespace gardaNix.PortalGenius.Database.Domain
{
    [Table("Projects")]
    [Index("Id", IsUnique = true)]
    public class DatabaseProject
    {
        private SecureString _accessToken;

        public DatabaseProject()
        {
            LastLogin = DefaultLoginDate;
            OldestPortalGeniusEntityDateTime = new DateTime(2009, 1, 1);
        }

        [Key]
        public int Id { get; set; }

        [Required]
        [MaxLength(256)]
        public string Name { get; set; }

        [Required]
        public PortalGeniusProjectType ProjectType { get; set; }

        /// <summary>
        /// Static and writable, so assigning it changes the starting LastLogin of every project
        /// constructed afterwards.
        /// </summary>
        public static DateTime DefaultLoginDate = new DateTime(1979,10, 24);

        public DateTime LastLogin { get; set; }

        public DateTime RefreshTokenDateTime { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        public string RefreshToken { get; set; }

        [Required]
        public PortalGeniusPortal ArcGisPortal { get; set; }

        public bool IsAnonymousLogin { get; set; }

        public DateTime OldestPortalGeniusEntityDateTime { get; set; }

        public DatabaseProjectContent Data { get; set; }

        [NotMapped]
        public bool NeedsUpgrade { get; set; }

        [Required]
        public string PortalGeniusDesktopProductVersion { get; set; }

        public PortalGeniusProject ToPGEntity()
        {
            var pg = new PortalGeniusProject();
            Extensions.CopyProperties(this, pg, false, false, nameof(Data), nameof(AccessToken), nameof(RefreshToken), nameof(Password));

            // Enterprise portals get an https address of host plus web adaptor, a parsed Version,
            // which throws on a malformed Version string, and the decrypted password as a
            // SecureString; other portals get only https plus host. In both cases the port and
            // path of the stored PortalUri are dropped.
            if (ArcGisPortal.ArcGISPortalType == ArcGISPortalType.ArcGISEnterprise)
            {
                pg.PortalUri = new Uri($"https://{ArcGisPortal.PortalUri.Host}/{ArcGisPortal.PortalWebAdaptor}");
                pg.PortalVersion = new Version(ArcGisPortal.Version);
                string unsecurePassword = EncryptionHelper.DecryptString(Password);
                pg.Password = unsecurePassword.ToSecureString(true, false);
            }
            else
            {
                pg.PortalUri = new Uri($"https://{ArcGisPortal.PortalUri.Host}");
            }

            return pg;
        }
        
        [NotMapped]
        public bool IsDummy => false;

        public bool AlwaysSyncOnOpenProject { get; set; }

        /// <summary>
        /// refreshtoken loopt na 7 dagen af
        /// </summary>
        [NotMapped]
        public bool RefreshTokenExpired => (DateTime.Now - RefreshTokenDateTime).Days > 7;

        /// <summary>
        /// Not persisted; the value is held only in the private SecureString and converted back to
        /// a string on each read.
        /// </summary>
        [NotMapped]
        public string AccessToken
        {
            get => _accessToken.ToUnsecureString(false, true);
            set => _accessToken = value.ToSecureString(false, true);
        }

        public string EncryptedRefreshToken()
        {
            return EncryptionHelper.EncryptString(RefreshToken);
        }

        public AuthenticationMethod AuthenticationMethod { get; set; }
    }
}
