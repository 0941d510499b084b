/*
 * Reads and upserts named settings in the local database, matching them by Name.
 */
using System.Linq;
using System.Reflection;
using log4net;
using gardaNix.Library;
using gardaNix.PortalGenius.Database;
using gardaNix.PortalGenius.Database.Domain;

namespace gardaNix.PortalGenius.DataServices
{
    public class LocalDatabaseSettingsService : ISettingsService
    {
        private readonly IPortalGeniusLocalDatabase _context;
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

        public LocalDatabaseSettingsService(IPortalGeniusLocalDatabase database)
        {
            _context = database;
        }

        public void SaveSettings(DatabaseSetting setting)
        {
            // An existing setting with the same name only has its Value overwritten. Otherwise the
            // passed object is inserted.
            var storedSetting = _context.Settings.FirstOrDefault(x => x.Name.Equals(setting.Name));
            if (storedSetting is null)
            {
                _context.Settings.Add(setting);
            }
            else
            {
                storedSetting.Value = setting.Value;
                _context.Update(storedSetting);
            }

            _context.SaveChanges();
        }

        public DatabaseSetting GetSetting(string settingName)
        {
            var setting = _context.Settings.FirstOrDefault(x => x.Name.Equals(settingName));
            // A missing setting yields a new, unsaved DatabaseSetting with only Name set, so
            // callers never receive null.
            return setting is null ? new DatabaseSetting {Name = settingName} : setting;
        }
    }
}
