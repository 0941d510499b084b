/*
 * Backs the items grid with a light row list alongside the full item records held by the base view
 * model. Selection and filtering made on light rows are mapped back to full items by matching Id.
 * Records must already be loaded for either mapping to find anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using gardaNix.PortalGenius.Desktop.Domain;
using gardaNix.PortalGenius.Domain;

namespace gardaNix.PortalGenius.Desktop.Controls.Grids.ViewModels
{
    internal class GridItemsViewModel : GridBaseViewModel<PortalGeniusItem>
    {
        public GridItemsViewModel() : base(GridType.Items)
        {
        }

        public override void Prepare(PortalGeniusItem parameter)
        {
        }

        #region Properties

        #region Simplified

        private List<PortalGeniusItemSimplified> _recordsSimplified;

        public List<PortalGeniusItemSimplified> RecordsSimplified
        {
            get { return _recordsSimplified; }
            set
            {
                SetProperty(ref _recordsSimplified, value);

                // A null list counts as zero records.
                TotalRecordCount = value?.Count ?? 0;
            }
        }

        private PortalGeniusItemSimplified _selectedRecordSimplified;


        public PortalGeniusItemSimplified SelectedRecordSimplified
        {
            get { return _selectedRecordSimplified; }
            set
            {
                SetProperty(ref _selectedRecordSimplified, value);

                // A null selection leaves SelectedRecord as it was instead of clearing it.
                if (value != null)
                {
                    // Maps the light row back to the full item with the same Id, or null if none
                    // matches or the full list is not loaded yet.
                    SelectedRecord = Records?.FirstOrDefault(x => x.Id.Equals(value.Id, StringComparison.Ordinal));
                }
            }
        }

        private List<PortalGeniusItemSimplified> _filteredRecordsSimplified;

        public List<PortalGeniusItemSimplified> FilteredRecordsSimplified
        {
            get { return _filteredRecordsSimplified; }
            set
            {
                _filteredRecordsSimplified = value;

                // Without full records the light list is still stored, but FilteredRecords keeps
                // its previous value.
                if (Records == null)
                    return;

                var filtered = new List<PortalGeniusItem>();

                _filteredRecordsSimplified.ForEach(x =>
                {
                    // Each light row adds its matching full item or null; for rows A, B, C where
                    // only A and C exist in Records, this gives A, null, C.
                    filtered.Add(Records.FirstOrDefault(y => x.Id.Equals(y.Id)));
                });

                // Unmatched rows are dropped, so FilteredRecords can be shorter than the light
                // list.
                filtered = filtered.Where(x => x != null).ToList();

                FilteredRecords = filtered;
            }
        }

        #endregion

        #endregion
    }
}
