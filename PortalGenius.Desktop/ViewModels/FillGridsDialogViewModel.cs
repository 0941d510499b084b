using System.Collections.Generic;
using MvvmCross.ViewModels;
using MvvmDialogs;
using GalaSoft.MvvmLight.Messaging;
using gardaNix.PortalGenius.Desktop.Domain;
using gardaNix.PortalGenius.Desktop.Messages;

namespace gardaNix.PortalGenius.Desktop.ViewModels
{
    /// <summary>
    /// Closes the dialog once the three grids have reported that they finished loading.
    /// </summary>
    class FillGridsDialogViewModel : MvxViewModel
    {
        public IDialogService Window { get; private set; }

        private List<GridType> _gridsLoaded;

        public FillGridsDialogViewModel(IDialogService dialogService)
        {
            _gridsLoaded = new List<GridType>();
            Window = dialogService;
            Messenger.Default.Register<CloseDialogMessage>(this, CloseDialog);
        }

        /// <summary>
        /// Each grid counts once, so repeated messages from one grid do not close the dialog; the
        /// list is cleared so the dialog can be reused.
        /// </summary>
        private void CloseDialog(CloseDialogMessage obj)
        {
            if (!_gridsLoaded.Contains(obj.Grid)) _gridsLoaded.Add(obj.Grid);
            if (_gridsLoaded.Count == 3)
            {
                _gridsLoaded.Clear();
                Window.Close(this);
            }
        }
    }
}
