/*
 * Filters by tags using exact, case-sensitive matches against the applied selection. Groups are
 * checked through their Tags collection, items through a semicolon-separated Tags string, and
 * users always pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using gardaNix.PortalGenius.Domain;

namespace gardaNix.PortalGenius.Desktop.Controls.AdvancedFilters.ViewModels
{
	internal class TagsFilterViewModel : ListFilterViewModel<string>
    {
        public TagsFilterViewModel() : base(AdvancedFilterType.TagsFilter) { }

        protected override bool CreateGroupFilterPredicate(object group)
        {
            var portalGroup = (PortalGeniusGroup)group;
            // A group passes as soon as any one of its tags is selected.
            foreach (var tag in portalGroup.Tags)
            {
                if (_latestFilter.Contains(tag))
                    return true;
            }

            return false;
        }

        protected override bool CreateItemFilterPredicate(object item)
        {
            var simplifiedItem = (PortalGeniusItemSimplified)item;
            // Empty entries are removed, so "a;b;" gives a and b, and an item with an empty Tags
            // string never passes.
            var tags = simplifiedItem.Tags.Split(";", StringSplitOptions.RemoveEmptyEntries);
            foreach (var tag in tags)
            {
                if (_latestFilter.Contains(tag))
                    return true;
            }

            return false;
        }

        protected override bool CreateUserFilterPredicate(object user) => true; // no tags in user

        protected override List<string> GetListOfSelectedListItemIds() => SelectedListItems.ToList();
    }
}
