/*
 * Gives a grid control shared filter bookkeeping. It listens on the default messenger for
 * advanced-filter, remove-all-filters and project-loaded messages, keeps one predicate per
 * advanced filter type, and applies them together as the grid view's Filter. A derived control
 * must assign DataGrid and TypeOfDataGrid, because messages are matched against that type and
 * filters act on that grid's View. Column filter changes reach the base through FilterChanged,
 * which only records them. SetCount is called after advanced filters are added, removed or
 * cleared; it does nothing here, and subclasses override it to publish the visible records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;
using Syncfusion.Data;
using Syncfusion.UI.Xaml.Grid;
using gardaNix.PortalGenius.Desktop.Controls.AdvancedFilters;
using gardaNix.PortalGenius.Desktop.Controls.AdvancedFilters.Messages;
using gardaNix.PortalGenius.Desktop.Domain;
using gardaNix.PortalGenius.Desktop.Messages;
using gardaNix.PortalGenius.Domain;

namespace gardaNix.PortalGenius.Desktop.Controls.Grids
{
    public class ContentDatagrid : UserControl
    {
        protected SfDataGrid DataGrid { get; set; }

        protected GridType TypeOfDataGrid { get; set; }

        /// <summary>
        /// Column filters, with key equality decided by the comparer's ColumnFilter mode.
        /// </summary>
        private readonly Dictionary<FilterDefinition, List<FilterPredicate>> _filters = new(new FilterDefinitionComparer(FilterDefinitionComparerMode.ColumnFilter));
        /// <summary>
        /// One predicate per advanced filter key. A new predicate for an equal key replaces the old
        /// one instead of stacking.
        /// </summary>
        private readonly Dictionary<FilterDefinition, Predicate<object>> _advancedFilters = new(new FilterDefinitionComparer(FilterDefinitionComparerMode.AdvancedFilter));


        public ContentDatagrid()
        {
            // AdvancedFilter and the remove-all handler check the grid type themselves, but a
            // project load clears filters on every grid instance.
            Messenger.Default.Register<AdvancedFilterMessage>(this, AdvancedFilter);
            Messenger.Default.Register<RemoveAllFiltersMessage>(this, RemoveFilters);
            Messenger.Default.Register<ProjectLoadedMessage>(this, RemoveFilters);
        }

        public static readonly DependencyProperty PortalGeniusProjectProperty = DependencyProperty.Register(
            "Project", typeof(PortalGeniusProject), typeof(ContentDatagrid), new PropertyMetadata(default(PortalGeniusProject)));

        public PortalGeniusProject Project
        {
            get => (PortalGeniusProject)GetValue(PortalGeniusProjectProperty);
            set => SetValue(PortalGeniusProjectProperty, value);
        }

        private void RemoveFilters(ProjectLoadedMessage obj)
        {
            ClearAllFilters();
        }

        private void AdvancedFilter(AdvancedFilterMessage obj)
        {
            // Messages list the grid types they apply to. Other grids ignore the message entirely,
            // including the count update.
            if (obj.FilterList.Contains(TypeOfDataGrid))
            {
                // The key holds only the filter type, so Add and Delete for the same type address
                // the same entry.
                FilterDefinition filter = new FilterDefinition { FilterType = obj.Filter };

                if (obj.Mode == AdvancedFilterMode.Add)
                {
                    Predicate<object> predicate = GetFilter(obj);
                    // A grid type with no predicate in the message ignores the Add message and
                    // leaves its existing filters as they are.
                    if (predicate == null)
                    {
                        return;
                    }
                    if (_advancedFilters.ContainsKey(filter))
                    {
                        _advancedFilters[filter] = predicate;
                    }
                    else
                    {
                        _advancedFilters.Add(filter, predicate);
                    }

                    ExecuteFilter();
                }

                // Deleting an unknown filter does no harm: Remove returns false and the remaining
                // filters are reapplied.
                if (obj.Mode == AdvancedFilterMode.Delete)
                {
                    _advancedFilters.Remove(filter);
                    // When the last advanced filter goes, the view filter is cleared instead.
                    // ExecuteFilter does nothing with an empty dictionary, so it would leave the
                    // old predicate on the view.
                    if (_advancedFilters.Any())
                    {
                        ExecuteFilter();
                    }
                    else
                    {
                        ClearAdvancedFilter();
                    }
                }

                // This is reached after Add and Delete, and also for any other mode value.
                SetCount();
            }
        }

        private Predicate<object> GetFilter(AdvancedFilterMessage advancedFilterMessage)
        {
            switch (TypeOfDataGrid)
            {
                case GridType.Items:
                    return advancedFilterMessage.PortalItemFilterPredicate;

                case GridType.Groups:
                    return advancedFilterMessage.PortalGroupFilterPredicate;

                case GridType.Users:
                    return advancedFilterMessage.PortalUserFilterPredicate;

                default:
                    return null;
            }
        }

        private void ExecuteFilter()
        {
            // The call is skipped before the grid and its view exist, so the filters stay
            // unapplied until the next change.
            if (DataGrid == null || DataGrid.View == null)
            {
                return;
            }

            if (_advancedFilters.Any())
            {
                // The method itself is assigned, not a snapshot, so it reads the dictionary on
                // every evaluation. Refresh re-runs it over all records.
                DataGrid.View.Filter = CreateCombinedPredicateForItem;
                DataGrid.View.Refresh();
            }
        }

        private bool CreateCombinedPredicateForItem(object obj)
        {
            var predicates = _advancedFilters.Values.ToList();
            // Items must pass every predicate. For example, with filters A and B, an item where A
            // is true and B is false is hidden.
            return predicates.TrueForAll(x => x(obj));
        }

        private void ClearAdvancedFilter()
        {
            if (DataGrid == null || DataGrid.View == null)
            {
                return;
            }

            // The view has a single Filter slot, shared with ExecuteFilter, so this removes all
            // advanced filtering at once.
            DataGrid.View.Filter = null;
            DataGrid.View.Refresh();
        }

        protected void FilterChanged(GridFilterEventArgs e)
        {
            // The key is the column's mapping name plus the first predicate's value. When the grid
            // reports no predicates, the value is null and the column's entry is removed.
            FilterDefinition filter = new FilterDefinition
                                      {
                                          Column = e.Column.MappingName,
                                          Value = e.FilterPredicates?[0].FilterValue
                                      };

            if (_filters.ContainsKey(filter))
            {
                if (e.FilterPredicates != null)
                {
                    _filters[filter] = e.FilterPredicates.ToList();
                }
                else
                {
                    _filters.Remove(filter);
                }
            }
            else
            {
                if (e.FilterPredicates != null)
                {
                    _filters.Add(filter, e.FilterPredicates.ToList());
                }
            }
        }

        private void RemoveFilters(RemoveAllFiltersMessage obj)
        {
            if (obj.List == TypeOfDataGrid)
            {
                ClearAllFilters();
            }
        }

        private void ClearAllFilters()
        {
            _filters.Keys.ForEach(x => _filters.Remove(x));
            _advancedFilters.Clear();
            // This clears the grid's own column filters, then the view filter. SetCount then
            // republishes the now unfiltered records.
            DataGrid.ClearFilters();
            ClearAdvancedFilter();
            SetCount();
        }

        /// <summary>
        /// This is a hook for derived grids, called after filtering changes. It is empty here.
        /// </summary>
        protected virtual void SetCount()
        {
        }
    }
}
