/*
 * EF Core user entity. The name and email are stored only in encrypted columns, and their plain
 * values are not mapped. Encrypt must run before saving so the encrypted columns hold current
 * data, and Decrypt must run after loading to fill the plain values. ToPGEntity builds the domain
 * user, parsing the JSON privileges string into a list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;
using gardaNix.PortalGenius.Domain;
using gardaNix.PortalGenius.Library.Services;
using System.Reflection;
using log4net;

namespace gardaNix.PortalGenius.Database.Domain
{
    [Table("Users")]
    public class DatabaseUser : DatabaseEntity
    {
        public DatabaseUser()
        {
            Folders = new List<DatabaseUserFolder>();
            // An empty Privileges string maps to an empty list in ToPGEntity.
            Privileges = string.Empty;
        }

        public string Username { get; set; }
        [NotMapped]
        public List<DatabaseUserFolder> Folders { get; set; }

        public bool IsExternalUser { get; set; }

        [NotMapped]
        public string EmailAddress { get; set; }

        /// <summary>
        /// Only EncryptedName is persisted; this value exists only after Decrypt or before Encrypt.
        /// </summary>
        [NotMapped]
        public string Name { get; set; }
        public string EncryptedName { get; set; }
        public string EncryptedEmailAddress { get; set; }

        /// <summary>
        /// User's privileges in JSON string format
        /// </summary>
        public string Privileges { get; set; }

        /// <summary>
        /// Role level (up to version 1.5 of ArcGIS Online portal) or RoleId (from ArcGIS Enterprise 10.2)
        /// </summary>
        public string Role { get; set; }

        public string LicenseType { get; set; }

        public DateTime LastLogin { get; set; }

        public int Level { get; set; }

        /// <summary>
        /// A single shared logger, named after this class, used by ToPGEntity when parsing fails.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public PortalGeniusUser ToPGEntity()
        {
            PortalGeniusUser entityUser = new();
            // Id is named in the list passed to CopyProperties, and the domain Id is then taken
            // from EntityId.
            this.CopyProperties(entityUser, true, true, new[] { "Id" });
            entityUser.Id = EntityId;
            entityUser.EntityType = PortalGeniusEntityType.User;
            try
            {
                // An empty string or the literal "null" gives an empty list; otherwise a JSON
                // array is expected, so ["a","b"] gives two entries. On malformed JSON the
                // exception is logged along with EntityId, and the user is still returned.
                entityUser.Privileges = !string.IsNullOrEmpty(Privileges) && !Privileges.Equals("null") ? JsonConvert.DeserializeObject<List<string>>(Privileges) : new List<string>();
            }
            catch (Exception exc)
            {
                Extensions.Exception(_log, exc);
                _log.Error("error in JSON (privileges): " + EntityId);
            }
            return entityUser;
        }

        public void Decrypt()
        {
            Name = EncryptionHelper.DecryptString(EncryptedName);

            // A null encrypted email leaves EmailAddress as it was.
            if (EncryptedEmailAddress != null)
                EmailAddress = EncryptionHelper.DecryptString(EncryptedEmailAddress);
        }

        public void Encrypt()
        {
            EncryptedName = EncryptionHelper.EncryptString(Name);

            // A null EmailAddress skips this step, so any earlier EncryptedEmailAddress remains.
            if (EmailAddress != null)
                EncryptedEmailAddress = EncryptionHelper.EncryptString(EmailAddress);
        }
    }
}
