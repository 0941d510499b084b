/*
 * Copies an ArcGIS user's username, email, full name, level and license type onto a database user.
 * Privileges are stored as a JSON string, and the last login is converted from its timestamp to
 * local time.
 */
using Newtonsoft.Json;
using gardaNix.PortalGenius.ArcGIS.Domain;
using gardaNix.PortalGenius.Database.Domain;

namespace gardaNix.PortalGenius.ArcGIS.Conversion
{
	class UserConverter : ConverterBase<ArcGISUser, DatabaseUser>
	{
		protected override void ConvertSpecificPropertiesOfEntity(ArcGISUser arcGISEntity, DatabaseUser dbEntity)
		{
			dbEntity.Username = arcGISEntity.UserName;
			dbEntity.EmailAddress = arcGISEntity.Email;
			dbEntity.Name = arcGISEntity.FullName;
			dbEntity.Level = arcGISEntity.Level;
			dbEntity.LicenseType = arcGISEntity.LicenseType;
			dbEntity.Privileges = JsonConvert.SerializeObject(arcGISEntity.Privileges);
			dbEntity.LastLogin = arcGISEntity.LastLogin.TimeStampAsDateTime().ToLocalTime();
			// An empty EntityId is only logged; the mapping still completes.
			if (string.IsNullOrEmpty(dbEntity.EntityId))
			{
				_log.Debug($"user with username {dbEntity.Username} has no entityId");
			}
		}
	}
}
