/*
 * Shows a zoomable GraphX drawing of the selected item's dependencies and references. The Items
 * and SelectedItem dependency properties pass their values to a private GraphViewModel. Setting
 * SelectedItem makes that view model build its Graph at once, and this control then draws it.
 * Items must be set first, because changing Items alone does not redraw. When there is nothing to
 * show, the layout is cleared and a message asks for tab index 0.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using GalaSoft.MvvmLight.Messaging;
using gardaNix.PortalGenius.Desktop.Controls.Graph.ViewModels;
using gardaNix.PortalGenius.Desktop.Messages;
using gardaNix.PortalGenius.Domain;
using gardaNix.PortalGenius.Graph;
using View = GraphX.Controls;

namespace gardaNix.PortalGenius.Desktop.Controls.Graph
{
    /// <summary>
    ///     Interaction logic for Graph.xaml
    /// </summary>
    public partial class Graph
    {
        /// <summary>
        /// Created once in the constructor and also set as DataContext, so the callbacks and the
        /// bindings share one instance.
        /// </summary>
        private GraphViewModel _vm;

        public static readonly DependencyProperty ItemsProperty =
            DependencyProperty.Register("Items", typeof(List<PortalGeniusItem>), typeof(Graph), new PropertyMetadata(null, OnItemsSet));

        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register("SelectedItem", typeof(PortalGeniusItem), typeof(Graph), new PropertyMetadata(null, OnSelectedItemSet));

        public Graph()
        {
            InitializeComponent();
            View.ZoomControl.SetViewFinderVisibility(zoomcontrol, Visibility.Hidden);
            _vm = new GraphViewModel();
            DataContext = _vm;
        }

        private void DrawGraph()
        {
            // SelectedItem already holds the new value here because change callbacks run after the
            // value is stored. The view model leaves Graph null when the item has no dependencies
            // or references, or when Items was never set.
            if (SelectedItem == null || _vm.Graph == null)
            {
                RemoveGraph();
                Messenger.Default.Send(new ChangeSelectedTabItemDockPanelMessage { NewTabIndex = 0 });
            }
            else
            {
                var graph = _vm.Graph;
                var graphCreator = new GraphCreator();
                // The GraphCreator result replaces any previous LogicCore before the visuals are
                // generated.
                graphArea.LogicCore = graphCreator.CreateGraph(graph);

                // Generate look for the graph
                graphArea.GenerateGraph(true, true);
                foreach (var edge in graphArea.EdgesList)
                {
                    // Keys are the data edges and values are their drawn controls. Dependency
                    // edges are solid in DependencyColor, other edges are dotted in
                    // ReferenceColor, and every edge is 5 units thick.
                    edge.Value.DashStyle = edge.Key.IsDependency ? View.EdgeDashStyle.Solid : View.EdgeDashStyle.Dot;
                    edge.Value.Foreground = edge.Key.IsDependency ? DependencyColor : ReferenceColor;
                    edge.Value.StrokeThickness = 5.0d;
                }
                graphArea.ShowAllEdgesArrows(false);
                graphArea.ShowAllEdgesLabels(false);
                zoomcontrol.ZoomToOriginal();

                //Relayout graph, useful when graph content already exists
                graphArea.RelayoutGraph(true);
            }
        }

        private void RemoveGraph()
        {
            graphArea.ClearLayout(true, true, true);
        }

        public Brush DependencyColor { get; set; }

        public Brush ReferenceColor { get; set; }

        public List<PortalGeniusItem> Items
        {
            get => (List<PortalGeniusItem>)GetValue(ItemsProperty);
            set => SetValue(ItemsProperty, value);
        }

        public PortalGeniusItem SelectedItem
        {
            get => (PortalGeniusItem)GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        /// <summary>
        /// Updates the view model before drawing, because its SelectedItem setter rebuilds the
        /// Graph that DrawGraph reads.
        /// </summary>
        private static void OnSelectedItemSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var graph = d as Graph;
            graph._vm.SelectedItem = e.NewValue as PortalGeniusItem;
            graph.DrawGraph();
        }

        /// <summary>
        /// Replaces only the view model's list and builder; the current drawing stays until
        /// SelectedItem changes.
        /// </summary>
        private static void OnItemsSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var graph = d as Graph;
            graph._vm.Items = e.NewValue as List<PortalGeniusItem>;
        }
    }
}
