/*
 * Filters items by category, matching each of an item's categories either exactly or by prefix
 * against the last applied selection. Users and groups always pass, so this filter only narrows
 * the items grid.
 */
using System.Collections.Generic;
using System.Linq;

using gardaNix.PortalGenius.Domain;

namespace gardaNix.PortalGenius.Desktop.Controls.AdvancedFilters.ViewModels
{
	internal class CategoriesFilterViewModel : ListFilterViewModel<string>
    {
        public CategoriesFilterViewModel() : base(AdvancedFilterType.CategoriesFilter) { }

        protected override List<string> GetListOfSelectedListItemIds() => SelectedListItems.ToList();

        protected override bool CreateUserFilterPredicate(object user) => true; // no categories in user

        protected override bool CreateItemFilterPredicate(object item)
        {
            var simplifiedItem = (PortalGeniusItemSimplified)item;
            // Items with no categories can never pass once this filter is active.
            if (simplifiedItem.CategoriesCount == 0)
                return false;

            foreach (var category in simplifiedItem.Categories)
            {
                // Prefix match lets a selected parent category cover its children: with the
                // selection holding "A/B", an item category "A/B/C" passes.
                if (_latestFilter.Contains(category) || _latestFilter.Any(x => category.StartsWith(x)))
                    return true;
            }

            return false;
        }
        protected override bool CreateGroupFilterPredicate(object group) => true; // no categories in group
     	}
}
