/*
 * Holds the legend's header text and its selected icon set; both setters go through SetProperty,
 * which raises PropertyChanged when the value changes.
 */
using MvvmCross.ViewModels;
using gardaNix.PortalGenius.Desktop.Controls.Enumerations;

namespace gardaNix.PortalGenius.Desktop.Controls.Legend.ViewModels
{
    class IconLegendViewModel : MvxViewModel
    {
        private string _header;
        public string Header
        {
            get => _header;
            set => SetProperty(ref _header, value);
        }
        
        private LegendIconSet _selectedIconsSet;
        public LegendIconSet SelectedIconsSet
        {
            get => _selectedIconsSet;
            set => SetProperty(ref _selectedIconsSet, value);
        }
    }
}
