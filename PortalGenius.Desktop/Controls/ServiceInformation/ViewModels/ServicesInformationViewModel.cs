/*
 * Holds the services shown in a service-information panel, chosen from a larger set of portal
 * items. Assigning Items rebuilds Services, which updates the record counts, header and filtered
 * flag. It then fills each service's layers and tables with field records for the current project,
 * read from the local database. ProjectId must be set before Items is assigned, because the field
 * lookups filter on it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using MvvmCross;
using MvvmCross.ViewModels;
using gardaNix.PortalGenius.Database;
using gardaNix.PortalGenius.Database.Domain;
using gardaNix.PortalGenius.Domain;


namespace gardaNix.PortalGenius.Desktop.Controls.ServiceInformation.ViewModels
{
    internal class ServicesInformationViewModel : MvxViewModel
    {
        private List<PortalGeniusItem> _items;

        private ObservableCollection<PortalGeniusItem> _services;

        private readonly IPortalGeniusLocalDatabase _database;

        private IQueryable<DatabaseServiceItemField> _fields;

        private string _header;
        private bool _areRecordsFiltered;

        private int _totalRecordCount;
        private int _recordCount;

        private PortalGeniusItem _selectedService;

        public ServicesInformationViewModel()
        {
            Services = new ObservableCollection<PortalGeniusItem>();
            _database = Mvx.IoCProvider.Resolve<IPortalGeniusLocalDatabase>();

            // Marks the total as not yet known, so the first item list sets it. Setting it also
            // runs the header and filter updates: the header reads "services (0 / -1)" and
            // AreRecordsFiltered is true until items arrive.
            TotalRecordCount = -1;
        }

        public string Header
        {
            get => _header;
            set => SetProperty(ref _header, value);
        }

        public PortalGeniusItem SelectedService
        {
            get => _selectedService;
            set => SetProperty(ref _selectedService, value);
        }

        public ObservableCollection<PortalGeniusItem> Services
        {
            get => _services;
            set => SetProperty(ref _services, value);
        }

        public List<PortalGeniusItem> Items
        {
            get => _items;
            set
            {
                SetProperty(ref _items, value);
                // Services must be rebuilt before SetFields runs, because SetFields only visits
                // the services in that collection.
                SetServices();

                // The query is built once, on the first assignment, and later assignments reuse
                // it. It is deferred, so each GetFields call runs it again against the database.
                _fields ??= _database.DatabaseServiceItemFields
                    .Where(x => x.ProjectId == ProjectId);

                SetFields();
            }
        }

        public bool AreRecordsFiltered
        {
            get => _areRecordsFiltered;
            set => SetProperty(ref _areRecordsFiltered, value);
        }

        public int RecordCount
        {
            get => _recordCount;
            set
            {
                SetProperty(ref _recordCount, value);
                SetHeader();
                CheckIfRecordsAreFiltered();
            }
        }

        public int TotalRecordCount
        {
            get => _totalRecordCount;
            set
            {
                SetProperty(ref _totalRecordCount, value);
                SetHeader();
                CheckIfRecordsAreFiltered();
            }
        }

        public int ProjectId { get; set; }

        public Version PortalVersion { get; set; }

        private void CheckIfRecordsAreFiltered()
        {
            // For example, a total of 12 with 5 current records gives true, and equal counts give
            // false.
            AreRecordsFiltered = RecordCount != TotalRecordCount;
        }

        private void SetHeader()
        {
            Header = $"services ({_recordCount} / {_totalRecordCount})";
        }

        private void SetFields()
        {
            foreach (var service in Services)
            {
                SetFieldsForService(service);
            }
        }

        private void SetFieldsForService(PortalGeniusItem service)
        {
            foreach (var layer in service.Layers)
            {
                layer.Fields = GetFields(service.Id, layer.LayerId);
            }

            foreach (var table in service.Tables)
            {
                table.Fields = GetFields(service.Id, table.TableId);
            }
        }

        private List<PortalGeniusServiceItemField> GetFields(string serviceId, int layerId)
        {
            // Matches on the service id and on the layer or table id, and returns the fields
            // sorted by name.
            var fields = _fields
                .Where(x => x.ProjectId == ProjectId && x.ItemId.Equals(serviceId) && x.ServiceItemId == layerId)
                .OrderBy(x => x.Name);

            var newFields = new List<PortalGeniusServiceItemField>();
            fields.ForEach(x => newFields.Add(x.ToPortalGeniusServiceItemField()));

            return newFields;
        }

        private void SetServices()
        {
            // Clearing before the null check means a null item list leaves Services empty instead
            // of showing stale entries.
            Services.Clear();

            if (_items == null)
            {
                return;
            }

            // Keeps only items of an ArcGIS service type or geocoding services that are not
            // external.
            _items
                .Where(x => (PortalGeniusItem.ArcGISServiceTypes.Contains(x.Type) || x.Type == PortalGeniusItemType.GeocodingService) &&
                            !x.IsExternalItem)
                .ForEach(x => Services.Add(x));

            // Only the first non-null list sets the total, so later, smaller lists count as
            // filtered against it.
            if (TotalRecordCount == -1)
            {
                TotalRecordCount = Services.Count;
            }

            RecordCount = Services.Count;
        }
    }
}
