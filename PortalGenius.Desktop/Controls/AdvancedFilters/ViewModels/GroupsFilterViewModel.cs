/*
 * Filters by portal groups, comparing the selected groups by Id. A user passes when any id
 * returned by GetGroupIds is selected. A group passes when its own Id is selected. An item passes
 * when any id in its semicolon-separated SharedInGroupIds is selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using gardaNix.PortalGenius.Domain;

namespace gardaNix.PortalGenius.Desktop.Controls.AdvancedFilters.ViewModels
{
    internal class GroupsFilterViewModel : ListFilterViewModel<PortalGeniusGroup>
    {

        public GroupsFilterViewModel() : base(AdvancedFilterType.GroupsFilter) { }

        /// <summary>
        /// The applied filter holds group ids rather than group objects, so matching works on plain
        /// strings.
        /// </summary>
        protected override List<string> GetListOfSelectedListItemIds() => SelectedListItems.Select(x => x.Id).ToList();

        protected override bool CreateUserFilterPredicate(object user)
        {
            var portalUser = (PortalGeniusUser)user;
            foreach (var sharedInGroupId in portalUser.GetGroupIds())
            {
                if (_latestFilter.Contains(sharedInGroupId))
                    return true;
            }

            return false;
        }

        protected override bool CreateGroupFilterPredicate(object group)
        {
            var portalGroup = (PortalGeniusGroup)group;
            return _latestFilter.Contains(portalGroup.Id);
        }

        protected override bool CreateItemFilterPredicate(object item)
        {
            var simplifiedItem = (PortalGeniusItemSimplified)item;
            // Empty entries are dropped, so "g1;;g2" yields g1 and g2, and an empty string yields
            // none, failing the item.
            var sharedInGroupIds = simplifiedItem.SharedInGroupIds.Split(";", StringSplitOptions.RemoveEmptyEntries);
            foreach (var sharedInGroupId in sharedInGroupIds)
            {
                if (_latestFilter.Contains(sharedInGroupId))
                    return true;
            }

            return false;
        }
    }
}
