/*
 * Filter view model that adds a list of portal groups to the shared filter state and clear-filter
 * command from FiltersBaseViewModel.
 */
using System.Collections.Generic;
using gardaNix.PortalGenius.Domain;

namespace gardaNix.PortalGenius.Desktop.Controls.Menu.Analyzer.ViewModels
{
    internal class EntityFiltersViewModel : FiltersBaseViewModel
    {
        private List<PortalGeniusGroup> _groups;

        public List<PortalGeniusGroup> Groups
        {
            get => _groups;
            set => SetProperty(ref _groups, value);
        }

    }
}
