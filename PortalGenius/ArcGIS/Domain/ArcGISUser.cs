/*
 * Models a portal user from JSON: identity, folders, group memberships, level, privileges, license
 * and role. HasCreatedNewFolders checks folders against a login time, and MembershipsIsChanged
 * compares groups with another snapshot of the user. GetRoleType turns the role text into
 * ArcGISRoleType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    internal class ArcGISUser : ArcGISEntity
    {
        #region Constructor
        public ArcGISUser()
        {
            // Folders, Content and Groups start empty. Content is ignored by JSON and only filled
            // internally.
            Folders = new List<ArcGISFolder>();
            Content = new List<string>();
            Groups = new List<ArcGISGroup>();
        }
        #endregion

        #region Properties
        [JsonProperty]
        internal long LastLogin { get; set; }
        [JsonProperty]
        internal string UserName { get; set; }
        [JsonProperty]
        internal string FullName { get; set; }
        [JsonProperty]
        internal string FirstName { get; set; }
        [JsonProperty]
        internal string LastName { get; set; }
        [JsonProperty]
        internal IEnumerable<ArcGISFolder> Folders { get; set; }
        [JsonProperty]
        internal string Email { get; set; }
        [JsonIgnore]
        public IEnumerable<string> Content { get; internal set; }
        [JsonProperty]
        public IEnumerable<ArcGISGroup> Groups { get; internal set; }
        [JsonProperty]
        public int Level { get; set; }
        [JsonProperty]
        public List<string> Privileges { get; set; }
        /// <summary>
        /// Stays false until HasCreatedNewFolders runs, which is the only code that sets it.
        /// </summary>
        [JsonIgnore]
        public bool HasNewFolders { get; private set; }
        [JsonProperty]
        public string LicenseType { get; internal set; }
        [JsonProperty]
        public string Role { get; internal set; }

        internal ArcGISRoleType GetRoleType()
        {
            try
            {
                // Both a failed parse and any exception give Unknown.
                if (EnumHelper.TryParseTextToEnumValue(Role, out ArcGISRoleType arcGisRoleType))
                    return arcGisRoleType;
                return ArcGISRoleType.Unknown;
            }
            catch
            {
                return ArcGISRoleType.Unknown;
            }
        }

        [JsonProperty]
        public string RoleId { get; internal set; }
        [JsonIgnore]
        public bool IsModified { get; set; }
        #endregion

        #region Methods
        public bool HasCreatedNewFolders(DateTime lastLoginDateTime)
        {
            // A folder counts as new when its Created stamp, converted by TimeStampAsDateTime, is
            // at or after lastLoginDateTime. Any runs the query at once, so the result reflects
            // Folders at call time. No folders gives false.
            var query = Folders.Where(x => x.Created.TimeStampAsDateTime() >= lastLoginDateTime);
            HasNewFolders = query.Any();
            return HasNewFolders;
        }
        public bool MembershipsIsChanged(ArcGISUser otherUser)
        {
            // Groups is null when user has no memberships.
            if (Groups == null) return false;

            // If this user has no groups, the method returns false even when otherUser has some.
            // Ids are compared in order, so the same groups listed in another order count as
            // changed. otherUser.Groups must not be null.
            IEnumerable<string> ids = Groups.Select(x => x.Id);
            IEnumerable<string> otherGroupIds = otherUser.Groups.Select(x => x.Id);
            return !ids.SequenceEqual(otherGroupIds);
        }
        #endregion
    }
}
