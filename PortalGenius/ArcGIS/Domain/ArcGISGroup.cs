/*
 * Represents a portal group with its flag settings, content items and members, all bound from
 * JSON. GroupIsChanged decides whether two snapshots of a group differ by comparing only the ids
 * of their content items, ignoring flags and members.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace gardaNix.PortalGenius.ArcGIS.Domain
{
    internal class ArcGISGroup : ArcGISExtendedEntity
    {
        #region Constructor
        internal ArcGISGroup()
        {
            // Content and Members start as empty lists, which lets GroupIsChanged run on a group
            // whose JSON carried no content.
            Content = new List<ArcGISItem>();
            Members = new List<ArcGISGroupMember>();
        }
        #endregion

        #region Properties
        [JsonProperty]
        internal bool IsInvitationOnly { get; set; }
        [JsonProperty]
        internal bool IsFav { get; set; }
        [JsonProperty]
        internal bool IsViewOnly { get; set; }
        [JsonProperty]
        internal bool IsReadOnly { get; set; }
        [JsonProperty]
        internal bool AutoJoin { get; set; }
        [JsonProperty]
        internal bool NotificationsEnabled { get; set; }
        [JsonProperty]
        internal bool LeavingDisabled { get; set; }
        [JsonProperty]
        internal bool HiddenMembers { get; set; }
        [JsonProperty]
        internal IEnumerable<ArcGISItem> Content { get; set; }
        [JsonProperty]
        internal IEnumerable<ArcGISGroupMember> Members { get; set; }
        #endregion

        #region Methods
        /// <summary>
        /// Compares the groups content, if there are differences in the content, it is considered changed
        /// </summary>
        public bool GroupIsChanged(ArcGISGroup otherGroup)
        {
            // SequenceEqual compares ids position by position, so order matters. Contents [a, b]
            // against [b, a] count as changed, and so does [a] against [a, a]. Both Content
            // collections must be non-null, because Select throws on null.
            IEnumerable<string> ids = Content.Select(x => x.Id);
            IEnumerable<string> otherGroupContentIds = otherGroup.Content.Select(x => x.Id);
            return !ids.SequenceEqual(otherGroupContentIds);
        }
        #endregion
    }
}
