/*
 * Shared base for the analyzer filter view models. It tracks which grid is shown and whether each
 * grid currently has a filter. The clear-filter command is enabled only for the shown grid's
 * filter state, and running it sends remove-all messages for every grid. Each setter refreshes the
 * command's enabled state.
 */
using System.Runtime.CompilerServices;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using gardaNix.PortalGenius.Desktop.Domain;
using GalaSoft.MvvmLight.Messaging;
using gardaNix.PortalGenius.Desktop.Messages;

namespace gardaNix.PortalGenius.Desktop.Controls.Menu.Analyzer.ViewModels
{
    internal abstract class FiltersBaseViewModel : MvxViewModel
    {
        private GridType _selectedGridType;
        private bool _usersFiltered;
        private bool _itemsFiltered;
        private bool _groupsFiltered;


        public MvxCommand ClearFilterCommand { get;  }
        
        protected FiltersBaseViewModel()
        {
            ClearFilterCommand = new MvxCommand(ClearFilter, CanClearFilter);
        }

        public bool GroupsFiltered
        {
            get => _groupsFiltered;
            set
            {
                SetProperty(ref _groupsFiltered, value);
                UpdateCommands();
            }
        }

        public bool ItemsFiltered
        {
            get => _itemsFiltered;
            set 
            { 
                SetProperty(ref _itemsFiltered, value);
                UpdateCommands();
            }
        }

        public GridType SelectedGrid
        {
            get => _selectedGridType;
            set
            {
                SetProperty(ref _selectedGridType, value);
                UpdateCommands();
            }
        }

        public bool UsersFiltered
        {
            get => _usersFiltered;
            set
            {
                SetProperty(ref _usersFiltered, value);
                UpdateCommands();
            }
        }

        /// <summary>
        /// Looks only at the grid that is shown. For example, with SelectedGrid = Users and
        /// UsersFiltered = true the command is enabled, even if items are filtered too. None gives
        /// false.
        /// </summary>
        private bool CanClearFilter()
        {
            switch (SelectedGrid)
            {
                case GridType.Items: return ItemsFiltered;
                case GridType.Groups: return GroupsFiltered;
                case GridType.Users: return UsersFiltered;
            }
            return false;   
        }

        /// <summary>
        /// Clears all three grids, whatever grid is selected. The order is items, users, then
        /// groups.
        /// </summary>
        private void ClearFilter()
        {
            Messenger.Default.Send(new RemoveAllFiltersMessage { List = GridType.Items});
            Messenger.Default.Send(new RemoveAllFiltersMessage { List = GridType.Users});
            Messenger.Default.Send(new RemoveAllFiltersMessage { List = GridType.Groups});
        }

        /// <summary>
        /// Called by all four property setters, so the button's enabled state follows any change of
        /// grid or filter flag.
        /// </summary>
        private void UpdateCommands()
        {
            ClearFilterCommand.RaiseCanExecuteChanged();
        }

    }
}
