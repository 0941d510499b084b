using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using CsvHelper.Configuration.Attributes;

namespace gardaNix.PortalGenius.Domain
{
    /// <summary>
    /// A user is an entity whose collections start empty, so callers can add to them without null
    /// checks. Members marked Ignore are left out of CSV export.
    /// </summary>
    public class PortalGeniusUser : PortalGeniusEntity
    {
        #region constructors

        public PortalGeniusUser()
        {
            Items = new List<PortalGeniusItem>();
            Folders = new List<PortalGeniusUserFolder>();
            GroupsAdmin = new List<PortalGeniusGroup>();
            Privileges = new List<string>();
            GroupsMembership = new List<PortalGeniusGroup>();
        }
        #endregion
        public DateTime LastLogin { get; set; }
        public string Username { get; set; }

        [Ignore]
        public List<PortalGeniusItem> Items { get; set; }
        [Ignore]
        public List<PortalGeniusUserFolder> Folders { get; set; }

        [Ignore]
        public bool IsExternalUser { get; set; }

        private SecureString _email;

        /// <summary>
        /// Het CSV bestand is bedoeld voor controle op personen en mag dus geen email adres bevatten
        /// </summary>
        [Ignore]
        public string EmailAddress
        {
            // The getter gives null while no value has been set.
            get => _email.ToUnsecureString(true, false);
            // Null is stored as an empty value, and the value is trimmed before it is stored.
            set => _email = value.ToSecureString(allowNull : false, trim : true);
        }

        private SecureString _name;

        /// <summary>
        /// Het CSV bestand is bedoeld voor controle op personen en mag dus geen persoonsnaam bevatten
        /// </summary>
        [Ignore]
        public string Name
        {
            get => _name.ToUnsecureString(true, false);
            // Same rule as for the email: null is stored as empty and the value is trimmed.
            set => _name = value.ToSecureString(allowNull : false, trim : true);
        }

        [Ignore]
        /// <summary>
        /// Een lijst met privileges die aan een user zijn toegekend
        /// </summary>
        public List<string> Privileges { get; set; }
        [Ignore]
        /// <summary>
        /// Portal Geniusgebruikerlevel op basis van de levelvalue van de user in het portal.
        /// Verwarrend, want voor het level is de waarde level2 nodig. Als je die waarde 2 noemt, dan wijzig je ook het resultaat
        /// </summary>
        public int Level { get; set; }
        [Ignore]
        /// <summary>
        /// Rol van een user, bijvoorbeeld beheerder
        /// </summary>
        public string Role { get; set; }
        /// <summary>
        /// Het type licentie
        /// </summary>
        [Ignore]
        public string LicenseType { get; set; }
        [Ignore]
        public List<PortalGeniusGroup> GroupsMembership { get; set; }
        [Ignore]
        public List<PortalGeniusGroup> GroupsAdmin { get; set; }
        /// <summary>
        /// The result is the distinct union of member and admin group ids, so a group held both
        /// ways appears once. It throws if either list has been set to null.
        /// </summary>
        public IEnumerable<string> GetGroupIds()
        {
            var groupsMemberShipList = GroupsMembership.Select(x => x.Id);
            var groupsAdminList = GroupsAdmin.Select(x => x.Id);
            return groupsMemberShipList.Union(groupsAdminList);
        }


        /// <summary>
        /// Is er een user item gevonden waarbij er sprake is van minimaal 1 deprecated basemap
        /// </summary>
        [Ignore]
        public bool HasItemsWithDeprecatedBasemaps { get; set; }
        /// <summary>
        /// Is er een user item gevonden waarbij operationallayers waarde leeg is
        /// </summary>
        [Ignore]
        public bool HasItemsWithNoOperationalLayers { get; set; }

        /// <summary>
        /// Is er een user item gevonden waarbij er sprake is van minimaal 1 broken url
        /// </summary>
        [Ignore]
        public bool HasItemsWithBrokenUrl { get; set; }
    }
}
