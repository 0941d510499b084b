/*
 * Holds the state shared by the data store tree and the services grid, and filters each one by the
 * other's selection. Selecting a service calls DataStoresFilterChanged so the tree reapplies
 * DataStoreInformationPredicate. Selecting a tree item calls ServicesFilterChanged so the services
 * grid reapplies ServiceInformationPredicate. The grid behaviors assign both delegates when their
 * grids load, and the setters invoke them without a null check, so no selection may change before
 * that.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using gardaNix.PortalGenius.Domain;

namespace gardaNix.PortalGenius.Desktop.Controls.DataStoreInformation.ViewModels
{
    using gardaNix.PortalGenius.Desktop.Controls.DataStoreInformation.Domain;

    internal class DatastoreInformationViewModel : MvvmCross.ViewModels.MvxViewModel
    {
        /// <summary>
        /// These callbacks are set by SfTreeGridBehavior and SfDataGridBehavior respectively, and
        /// each is replaced rather than combined.
        /// </summary>
        internal FilterChanged DataStoresFilterChanged;
        internal FilterChanged ServicesFilterChanged;

        private DataStoreInformation _selectedDatastoreInformation;
        private ServiceInformation _selectedService;

        private ObservableCollection<ServiceInformation> _services;
        private List<PortalGeniusItem> _items;

        public DatastoreInformationViewModel()
        {
            Services = new ObservableCollection<ServiceInformation>();
        }

        public ObservableCollection<ServiceInformation> Services
        {
            get => _services;
            set => SetProperty(ref _services, value);
        }

        public ServiceInformation SelectedService
        {
            get => _selectedService;
            set
            {
                SetProperty(ref _selectedService, value);
                DataStoresFilterChanged();
            }
        }

        public DataStoreInformation SelectedDatastoreInformation
        {
            get => _selectedDatastoreInformation;
            set
            {
                SetProperty(ref _selectedDatastoreInformation, value);
                ServicesFilterChanged();
            }
        }

        public List<PortalGeniusItem> Items
        {
            get => _items;
            set
            {
                SetProperty(ref _items, value);
                SetServices();
            }
        }

        private void SetServices()
        {
           
        }

        internal bool ServiceInformationPredicate(object item)
        {
            // With no tree selection, every service passes.
            if (SelectedDatastoreInformation == null)
            {
                return true;
            }

            var serviceInformation = (ServiceInformation)item;

            // A DataStore selection matches services by data store title alone. Any other row type
            // must also match the table name, so a selected Table row needs both Title and
            // TableName set.
            if (SelectedDatastoreInformation.TreeItemType.Equals(TreeItemType.DataStore))
            {
                return serviceInformation.DataStore.Equals(SelectedDatastoreInformation.Title);
            }

            return serviceInformation.DataStore.Equals(SelectedDatastoreInformation.Title) &&
                   serviceInformation.TableName.Equals(SelectedDatastoreInformation.TableName);
        }

        internal bool DataStoreInformationPredicate(object item)
        {
            if (SelectedService == null)
            {
                return true;
            }

            var dataStoreInformation = (DataStoreInformation)item;

            // The table to search for is fixed per service id: 'abc-def' maps to 'ghi', 'bca-def'
            // maps to 'def', and any other id leaves it empty.
            string searchTableName = string.Empty;

            if (SelectedService.Id.Equals("abc-def"))
            {
                searchTableName = "ghi";
            }

            if (SelectedService.Id.Equals("bca-def"))
            {
                searchTableName = "def";
            }

            // A data store row without a table name passes when any of its RelatedInformation
            // entries carries the searched table. Other rows pass only on an exact table name
            // match. For example, with 'ghi' searched, a store holding a 'ghi' table stays visible
            // along with that table row.
            if (string.IsNullOrEmpty(dataStoreInformation.TableName) &&
                dataStoreInformation.TreeItemType.Equals(TreeItemType.DataStore))
            {
                return dataStoreInformation.RelatedInformation.FirstOrDefault(x => x.TableName.Equals(searchTableName)) != null;
            }

            return dataStoreInformation.TableName.Equals(searchTableName);
        }
    }
}
