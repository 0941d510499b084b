/*
 * Keeps the selected grid for the services item filters tab, whose SelectedGrid
 * dependency-property callback writes into it.
 */
using gardaNix.PortalGenius.Desktop.Domain;

using MvvmCross.ViewModels;

namespace gardaNix.PortalGenius.Desktop.Controls.Menu.Analyzer.ViewModels
{
    public class ServicesItemFiltersViewModel : MvxViewModel
    {
        private GridType _selectedGridType;

        public GridType SelectedGrid
        {
            get => _selectedGridType;
            set => SetProperty(ref _selectedGridType, value);
        }
    }
}
