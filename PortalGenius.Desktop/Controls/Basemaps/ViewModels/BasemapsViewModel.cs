/*
 * Builds basemap statistics for a modal dialog from a list of portal items. Assigning Items runs
 * SetSeries, which keeps only web maps and web scenes and takes the title, or the URL when the
 * title is empty, of each basemap or ground relationship. It groups equal names into counted
 * BaseMapSerie rows and flags the deprecated ones. It also counts items with deprecated basemaps
 * or without operational layers and writes those counts into the two legend texts, with each value
 * set through SetProperty.
 */
using MvvmCross.ViewModels;
using MvvmDialogs;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace gardaNix.PortalGenius.Desktop.Controls.Basemaps.ViewModels
{
    using Domain = gardaNix.PortalGenius.Domain;

    public class BasemapsViewModel : MvxViewModel, IModalDialogViewModel, INotifyPropertyChanged
    {
        private List<BaseMapSerie> _data;

        private List<Domain.PortalGeniusItem> _items;
        private int _deprecatedBasemapsCount;
        private int _webMapsOrWebsceneWithOnlyBaselayersCount;

        private string _outOfSupportLegendText;
        private string _onlyBaselayersLegendText;

        public BasemapsViewModel()
        {
            _data = new List<BaseMapSerie>();
        }

        /// <summary>
        /// The dialog result is fixed to true, so there is no cancel outcome.
        /// </summary>
        public bool? DialogResult => true;

        public int WebmapOrWebsceneWithOnlyBaselayersCount
        {
            get => _webMapsOrWebsceneWithOnlyBaselayersCount;
            set
            {
                SetProperty(ref _webMapsOrWebsceneWithOnlyBaselayersCount, value);
            }
        }


        public int DeprecatedBasemapsCount
        {
            get => _deprecatedBasemapsCount;
            set
            {
                SetProperty(ref _deprecatedBasemapsCount, value);
            }
        }

        public List<BaseMapSerie> Data
        {
            get => _data;
            set
            {
                SetProperty(ref _data, value);
            }
        }

        public List<Domain.PortalGeniusItem> Items
        {
            get => _items;
            set
            {
                SetProperty(ref _items, value);
                // SetSeries runs after the field is stored because it reads _items, and it runs on
                // every assignment, even when SetProperty sees no change.
                SetSeries();
            }
        }

        public string OutOfSupportLegendText
        {
            get => _outOfSupportLegendText;
            set
            {
                SetProperty(ref _outOfSupportLegendText, value);
            }
        }

        public string OnlyBaselayersLegendText
        {
            get => _onlyBaselayersLegendText;
            set
            {
                SetProperty(ref _onlyBaselayersLegendText, value);
            }
        }

        private void SetSeries()
        {
            // A null list leaves Data, the counts and the legend texts at their previous values.
            if(_items == null)
            {
                //nothing to do
                return;
            }

            //select webmaps and webscenes
            var webMapsAndScenes = _items.Where(x => x.Type == Domain.PortalGeniusItemType.WebMap || x.Type == Domain.PortalGeniusItemType.WebScene).ToList();

            var names = new List<string>();
            var deprecated = new List<string>();

            foreach (var s in webMapsAndScenes)
            {
                foreach (var rel in s.Relationships
                    .Where(x => x.EntityRelationshipType == Domain.PortalGeniusEntityRelationshipType.Basemap || x.EntityRelationshipType == Domain.PortalGeniusEntityRelationshipType.Ground))
                {
                    // Rows are keyed by this display string, so two relationships with the same
                    // title merge even if their URLs differ.
                    names.Add(string.IsNullOrEmpty(rel.Title) ? rel.Url : rel.Title);

                    if (rel.DeprecatedBaseMap)
                    {
                        deprecated.Add(string.IsNullOrEmpty(rel.Title) ? rel.Url : rel.Title);
                    }
                }
            }

            // Grouping is exact and case-sensitive; e.g. names Topo, Topo, Imagery give Topo with
            // Count 2 and Imagery with Count 1.
            var result = names.GroupBy(s => s)
                .Select(g => new BaseMapSerie { Name = g.Key, Count = g.Count() }).ToList();

            //set deprecated
            result.ForEach(x => x.IsDeprecated = deprecated.Contains(x.Name));

            // These counts are per item, not per relationship, and come from the item flags rather
            // than from the deprecated list above.
            DeprecatedBasemapsCount = webMapsAndScenes.Count(x => x.ContainsDeprecatedBaseMap);
            WebmapOrWebsceneWithOnlyBaselayersCount = webMapsAndScenes.Count(x => x.HasNoOperationalLayers);

            // Data gets a new list each time, so the change notification is raised for the new
            // rows.
            Data = result;

            OutOfSupportLegendText = $"number of webmaps which contains out-of-support basemaps: {DeprecatedBasemapsCount}";
            OnlyBaselayersLegendText = $"number of webmaps/webscenes which contains only basemaps and no operational layers: {WebmapOrWebsceneWithOnlyBaselayersCount}";
        }
    }
}
