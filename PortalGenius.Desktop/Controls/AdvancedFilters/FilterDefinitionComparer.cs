using System.Collections.Generic;

using gardaNix.PortalGenius.Desktop.Domain;

namespace gardaNix.PortalGenius.Desktop.Controls.AdvancedFilters
{
    public enum FilterDefinitionComparerMode
    {
        Unknown,
        ColumnFilter,
        AdvancedFilter,
    }

    public class FilterDefinition
    {
        public string Column { get; set; }
        public object Value { get; set; }
        public AdvancedFilterType FilterType { get; set; }
    }

    /// <summary>
    /// Decides equality by mode rather than by all fields, so a set keyed by this comparer keeps
    /// filters apart only as far as the mode below allows.
    /// </summary>
    public class FilterDefinitionComparer : IEqualityComparer<FilterDefinition>
    {
        private readonly FilterDefinitionComparerMode _compareMode;

        public FilterDefinitionComparer(FilterDefinitionComparerMode compareMode)
        {
            _compareMode = compareMode;
        }

        public bool Equals(FilterDefinition x, FilterDefinition y)
        {
            // ColumnFilter compares Column and Value, AdvancedFilter only FilterType (the fields
            // each kind sets, so equal pairs also hash alike); any other mode treats every pair as
            // equal.
            return _compareMode switch
            {
                FilterDefinitionComparerMode.ColumnFilter => x.Column == y.Column && object.Equals(x.Value, y.Value),
                FilterDefinitionComparerMode.AdvancedFilter => x.FilterType == y.FilterType,
				_ => true
            };
        }

        /// <summary>
        /// Hashing is delegated to GetHashCodeOnProperties, so two definitions count as the same
        /// entry only when their hashes also match.
        /// </summary>
        public int GetHashCode(FilterDefinition obj)
        {
            return obj.GetHashCodeOnProperties();
        }
    }
}
