/*
 * Holds the analyzer's item list and a command that opens the basemaps dialog for those items. The
 * command is enabled only while the list has entries, and it is re-checked whenever the list is
 * replaced.
 */
using System.Collections.Generic;
using gardaNix.PortalGenius.Desktop.Controls.Basemaps;
using gardaNix.PortalGenius.Desktop.Controls.Basemaps.ViewModels;
using gardaNix.PortalGenius.Domain;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MvvmDialogs;

namespace gardaNix.PortalGenius.Desktop.Controls.Menu.Analyzer.ViewModels
{
    internal class ItemsViewModel : MvxViewModel
    {
        private readonly IDialogService _dialogService;
        private List<PortalGeniusItem> _items;

        public MvxCommand ShowBasemapsInformationCommand { get; }
     
        public ItemsViewModel()
        {
            _dialogService = new DialogService();
            ShowBasemapsInformationCommand = new MvxCommand(ShowBasemapsInformation, CanShowBasemapsInformation);
        }

        private bool CanShowBasemapsInformation()
        {
            // A null or empty list leaves the command disabled.
            return Items?.Count > 0;
        }

        public List<PortalGeniusItem> Items
        {
            get => _items;
            set
            {
                SetProperty(ref _items, value);
                ShowBasemapsInformationCommand.RaiseCanExecuteChanged();
            }
        }

        private void ShowBasemapsInformation()
        {
            // Passes the current Items reference to the dialog's view model and shows the dialog
            // over this view model.
            var viewModel = new BasemapsViewModel { Items = Items };
            _dialogService.ShowCustomDialog<BasemapsDialog>(this, viewModel);

        }

    }
}
