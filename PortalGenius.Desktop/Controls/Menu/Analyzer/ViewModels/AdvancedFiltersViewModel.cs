/*
 * Filter view model that adds tag and category lists to the shared filter state. It inherits grid
 * selection and the clear-filter command from FiltersBaseViewModel.
 */
using System.Collections.Generic;

namespace gardaNix.PortalGenius.Desktop.Controls.Menu.Analyzer.ViewModels
{
    internal class AdvancedFiltersViewModel : FiltersBaseViewModel
    {
        private List<string> _tags;
        private List<string> _categories;

        public List<string> Tags
        {
            get => _tags; 
            set => SetProperty(ref _tags, value); 
        }

        public List<string> Categories
        {
            get => _categories;
            set => SetProperty(ref _categories, value); 
        }
    }
}
