/*
 * Keeps the item list and the selection for the graph control and builds the graph to show.
 * Setting Items replaces the GraphBuilder, and setting SelectedItem rebuilds Graph at once, so
 * Items must be set first.
 */
using System.Collections.Generic;
using System.Linq;
using MvvmCross.ViewModels;
using gardaNix.PortalGenius.Domain;
using gardaNix.PortalGenius.Graph;
using gardaNix.PortalGenius.Graph.Model;

namespace gardaNix.PortalGenius.Desktop.Controls.Graph.ViewModels
{
    public class GraphViewModel : MvxViewModel
    {
        private List<PortalGeniusItem> _items;

        private GraphBuilder _graphBuilder;
        private PortalGeniusItem _selectedItem;

        public List<PortalGeniusItem> Items
        {
            get => _items;
            set
            {
                SetProperty(ref _items, value);
                // A null list clears the builder, so later selections get no Graph.
                _graphBuilder = value == null ? null : new GraphBuilder(value);
            }
        }

        public PGPortalItemsGraph Graph { get; private set; }

        public PortalGeniusItem SelectedItem
        {
            get => _selectedItem;
            set
            {
                SetProperty(ref _selectedItem, value);
                DrawGraph();
            }
        }

        private void DrawGraph()
        {
            // A null selection keeps the last Graph; the control checks its own SelectedItem for
            // null instead.
            if(_selectedItem is null)
            {
                return;
            }
            // Items with neither dependencies nor references get no graph, and the control treats
            // that like having no selection.
            if(!_selectedItem.HasDependenciesOrReferences)
            {
                Graph = null;
            }
            else if(_graphBuilder != null)
            {
                // Builds from the list's own item with a matching Id; First throws if no item
                // matches.
                var dataItem = Items.First(x => x.Id.Equals(_selectedItem.Id));
                Graph = _graphBuilder.BuildGraph(dataItem);
            }
            else
            {
                Graph = null;
            }

        }
    }
}
