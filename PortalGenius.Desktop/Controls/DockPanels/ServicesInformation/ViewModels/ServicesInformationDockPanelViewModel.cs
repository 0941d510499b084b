/*
 * Lists the local-database attachments of the selected service within the selected project's
 * content. The Project setter looks up the project's content record id. The Service setter clears
 * the attachment list and refills it with rows matching that id and the service Id. Changing
 * Project alone does not reload attachments, so the list reflects the content id that was current
 * when Service was last set.
 */
using MvvmCross;
using MvvmCross.ViewModels;
using System.Collections.ObjectModel;
using System.Linq;
using gardaNix.PortalGenius.Database;
using gardaNix.PortalGenius.Database.Domain;
using gardaNix.PortalGenius.Domain;
using gardaNix.Library;

namespace gardaNix.PortalGenius.Desktop.Controls.DockPanels.ServicesInformation.ViewModels
{
    internal class ServicesInformationDockPanelViewModel : MvxViewModel
    {
        /// <summary>
        /// Stays 0 until a project with a positive Id is set. A null project or one with Id 0 or
        /// less keeps the previous value.
        /// </summary>
        private int _projectContentId;
        private PortalGeniusItem _service;
        private ObservableCollection<DatabaseServiceAttachment> _attachments;
        private PortalGeniusProject _project;

        private readonly IPortalGeniusLocalDatabase _database;

        public ServicesInformationDockPanelViewModel()
        {
            _attachments = new ObservableCollection<DatabaseServiceAttachment>();

            _database = Mvx.IoCProvider.Resolve<IPortalGeniusLocalDatabase>();
        }

        #region Properties

        public PortalGeniusItem Service
        {
            get => _service;
            set
            {
                SetProperty(ref _service, value);
                SetAttachments();
            }
        }
        private void SetAttachments()
        {
            // The list is cleared and refilled in place, so the same collection instance stays
            // bound.
            Attachments.Clear();
            if (Service == null) return;

            _database.PortalGeniusAttachments
                      .Where(x => x.ProjectContentsId == _projectContentId && x.ItemId.Equals(Service.Id))
                      .ForEach(x => Attachments.Add(x));
            // Empty keyword strings become null; non-empty keywords are left as they are.
            Attachments.ForEach(x => x.Keywords = string.IsNullOrEmpty(x.Keywords) ? null : x.Keywords);
            RaisePropertyChanged(() => Attachments);
        }

        public ObservableCollection<DatabaseServiceAttachment> Attachments
        {
            get => _attachments;
            set => SetProperty(ref _attachments, value);
        }

        public PortalGeniusProject Project
        {
            get => _project;
            set
            {
                SetProperty(ref _project, value);
                if (value != null && value.Id > 0)
                {
                    // First throws InvalidOperationException when no content row has this project
                    // id.
                    _projectContentId = _database.PortalContents
                              .First(x => x.DatabaseProjectId == value.Id).Id;
                }
            }
        }

        #endregion
    }
}
