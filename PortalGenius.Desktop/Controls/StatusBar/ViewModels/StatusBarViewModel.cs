/*
 * Holds the project and beta flag that the status bar displays. SetProperty stores each new value
 * and raises a change notification, so XAML bound to these properties refreshes.
 */
using MvvmCross.ViewModels;
using MvvmCross.Commands;
using gardaNix.PortalGenius.Domain;

namespace gardaNix.PortalGenius.Desktop.Controls.StatusBar.ViewModels
{
    internal class StatusBarViewModel : MvxViewModel
    {
        private PortalGeniusProject _project;
        private bool _isInBeta;

        public PortalGeniusProject Project
        {
            get => _project;
            set => SetProperty(ref _project, value);
        }

        public bool IsInBeta
        {
            get => _isInBeta;
            set => SetProperty(ref _isInBeta, value);
        }
    }
}
