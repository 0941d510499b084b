/*
 * Keeps the grid selected for the services fields filters and raises change notification through
 * SetProperty when it changes.
 */
using gardaNix.PortalGenius.Desktop.Domain;

using MvvmCross.ViewModels;

namespace gardaNix.PortalGenius.Desktop.Controls.Menu.Analyzer.ViewModels
{
    public class ServicesFieldsFiltersViewModel : MvxViewModel
    {
        private GridType _selectedGridType;

        public GridType SelectedGrid
        {
            get => _selectedGridType;
            set => SetProperty(ref _selectedGridType, value);
        }
    }
}
