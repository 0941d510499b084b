using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

using gardaNix.PortalGenius.Desktop.Controls.AdvancedFilters.Messages;
using gardaNix.PortalGenius.Desktop.Messages;

using GalaSoft.MvvmLight.Messaging;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using gardaNix.PortalGenius.Desktop.Domain;

namespace gardaNix.PortalGenius.Desktop.Controls.AdvancedFilters.ViewModels
{
    /// <summary>
    /// Base for list-based filters; T is the shown element type, while filtering works on string
    /// ids supplied by GetListOfSelectedListItemIds.
    /// </summary>
    internal abstract class ListFilterViewModel<T> : MvxViewModel
    {
        private List<T> _listItems;
        /// <summary>
        /// Ids last applied by FilterListItemsCommand. The predicates sent in Add messages are
        /// bound to this instance and read this field on every call, so replacing or clearing it
        /// changes what those predicates accept.
        /// </summary>
        protected List<string> _latestFilter;
        private ObservableCollection<T> _selectedListItems;
        private readonly AdvancedFilterType _typeOfFilter;

        protected abstract List<string> GetListOfSelectedListItemIds();
        protected abstract bool CreateUserFilterPredicate(object user);
        protected abstract bool CreateItemFilterPredicate(object item);
        protected abstract bool CreateGroupFilterPredicate(object group);

        protected ListFilterViewModel(AdvancedFilterType typeOfFilter)
        {
            // Any RemoveAllFiltersMessage broadcast clears this filter's selection and sends a
            // Delete.
            Messenger.Default.Register<RemoveAllFiltersMessage>(this, RemoveAllFilters);

            ClearSelectedListItemsCommand = new MvxCommand(ClearSelectedListItems, CanClearSelectedListItems);
            FilterListItemsCommand = new MvxCommand(FilterListItems, CanFilterListItems);

            ListItems = new List<T>();
            SelectedListItems = new ObservableCollection<T>();
            // Every selection change re-evaluates both commands and can drop the active filter.
            SelectedListItems.CollectionChanged += SelectedListItems_CollectionChanged;
            _latestFilter = new List<string>();

            _typeOfFilter = typeOfFilter;
        }

        private void SelectedListItems_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            ClearSelectedListItemsCommand.RaiseCanExecuteChanged();
            FilterListItemsCommand.RaiseCanExecuteChanged();

            // The filter is dropped only when items are loaded and the selection has just become
            // empty. For example, deselecting the last of two chosen rows empties the selection
            // and sends a Delete.
            if (ListItems.Count == 0 || SelectedListItems.Any())
                return;

            _latestFilter.Clear();
            SendDeleteFilterMessage();
        }

        public MvxCommand ClearSelectedListItemsCommand { get; }
        public MvxCommand FilterListItemsCommand { get; }

        public List<T> ListItems
        {
            get => _listItems;
            set => SetProperty(ref _listItems, value);
        }
        public ObservableCollection<T> SelectedListItems
        {
            get => _selectedListItems;
            set
            {
                // Null assignments are ignored, so SelectedListItems is never null after
                // construction; the command checks rely on that.
                if (value == null)
                    return;
                SetProperty(ref _selectedListItems, value);
            }
        }

        private bool CanClearSelectedListItems() => SelectedListItems.Count > 0;

        /// <summary>
        /// Enabled only when the selected ids differ from the applied ones, in content or order.
        /// With [a,b] applied, selecting [b,a] re-enables it. When nothing is selected, this query
        /// also clears any active filter and sends a Delete before returning false.
        /// </summary>
        private bool CanFilterListItems()
        {
            if (SelectedListItems.Any())
            {
                var selectedIds = GetListOfSelectedListItemIds();
                return !selectedIds.SequenceEqual(_latestFilter);
            }

            if (_latestFilter.Any())
            {
                _latestFilter.Clear();
                SendDeleteFilterMessage();
            }

            return false;
        }

        private void ClearSelectedListItems()
        {
            // Clear raises a Reset, which also makes the hosting control unselect its ListBox
            // rows.
            SelectedListItems.Clear();
            _latestFilter.Clear();
            SendDeleteFilterMessage();
        }

        private void FilterListItems()
        {
            var selectedIds = GetListOfSelectedListItemIds();

            var latestSelectedListItems = new List<string>();
            // Copied into a fresh list so the applied filter is independent of the list
            // GetListOfSelectedListItemIds returned.
            selectedIds.ForEach(x => latestSelectedListItems.Add(x));
            _latestFilter = latestSelectedListItems;

            SendFilterMessage();
        }

        private void RemoveAllFilters(RemoveAllFiltersMessage obj) => ClearSelectedListItems();

        private void SendDeleteFilterMessage()
        {
            // A Delete carries only the filter type and target grids; receivers identify what to
            // remove by Filter.
            var advancedFilterMessage = new AdvancedFilterMessage
            {
                Filter = _typeOfFilter,
                Value = null,

                PortalItemFilterPredicate = null,
                PortalGroupFilterPredicate = null,
                PortalUserFilterPredicate = null,

                Mode = AdvancedFilterMode.Delete
            };
            // List filters always target the Users, Groups and Items grids, even where a subclass
            // lets every row of one grid pass.
            advancedFilterMessage.AddEntitiesFilters();
            Messenger.Default.Send(advancedFilterMessage);
        }

        private void SendFilterMessage()
        {
            // The predicates are method groups bound to this instance, so they follow later
            // changes to _latestFilter. ListItemIds is a snapshot taken now.
            var advancedFilterMessage = new AdvancedFilterMessage 
            { 
                Filter = _typeOfFilter,
                ListItemIds = _latestFilter.ToList(), // create a new list

                PortalItemFilterPredicate = CreateItemFilterPredicate,
                PortalGroupFilterPredicate = CreateGroupFilterPredicate,
                PortalUserFilterPredicate = CreateUserFilterPredicate,

                Mode = AdvancedFilterMode.Add
            };
            advancedFilterMessage.AddEntitiesFilters();
            Messenger.Default.Send(advancedFilterMessage);
        }
    }
}
