/*
 * Contract for saving a setting and fetching one by its name.
 */
using gardaNix.PortalGenius.Database.Domain;

namespace gardaNix.PortalGenius.DataServices {
    public interface ISettingsService {
        void SaveSettings(DatabaseSetting setting);
        DatabaseSetting GetSetting(string settingName);
    }
}
