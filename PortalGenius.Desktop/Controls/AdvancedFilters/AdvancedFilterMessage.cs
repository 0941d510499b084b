/*
 * Carries filter changes between the filter controls and the grids as messages. A filter view
 * model fills in an AdvancedFilterMessage with its filter type, a mode, the grids it targets and,
 * for Add, predicates over the entities. The message is then broadcast.
 */
using System;
using System.Collections.Generic;

using gardaNix.PortalGenius.Desktop.Domain;

namespace gardaNix.PortalGenius.Desktop.Controls.AdvancedFilters
{
    public enum AdvancedFilterMode
    {
        /// <summary>
        /// Unknown is the zero value, so a message whose Mode is never assigned reads as Unknown.
        /// </summary>
        Unknown,
        Add,
        Delete
    }

    public enum AdvancedFilterType
    {
        Unknown,

        FilterServiceUrl,
        GroupsFilter,
        TagsFilter,
        CategoriesFilter
    }
}

namespace gardaNix.PortalGenius.Desktop.Controls.AdvancedFilters.Messages
{
    public class AdvancedFilterMessage
    {
        public AdvancedFilterMessage()
        {
            FilterList = new List<GridType>();
        }

        /// <summary>
        /// Names the grids the message applies to; starts empty, so a sender must add at least one
        /// grid.
        /// </summary>
        public List<GridType> FilterList { get; set; }

        /// <summary>
        /// Each predicate is handed one row object and returns whether it stays visible; Delete
        /// messages leave them null.
        /// </summary>
        public Predicate<object> PortalItemFilterPredicate { get; set; }
        public Predicate<object> PortalGroupFilterPredicate { get; set; }
        public Predicate<object> PortalUserFilterPredicate { get; set; }

        public AdvancedFilterMode Mode { get; internal set; }
        public AdvancedFilterType Filter { get; set; }
        public object Value { get; set; }
        public string RegularExpression { get; set; }

        public List<string> ListItemIds { get; set; }


        public void AddEntitiesFilters()
        {
            // Clearing first means calling this twice still yields exactly Users, Groups and
            // Items.
            FilterList.Clear();
            FilterList.Add(GridType.Users);
            FilterList.Add(GridType.Groups);
            FilterList.Add(GridType.Items);
        }
    }

    public class GetAdvancedFiltersMessage
    {
        public GetAdvancedFiltersMessage() { }
    }
}
