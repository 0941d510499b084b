// Stand-in for GraphX's WPF controls (no registry serves them): only the members the desktop program uses, built on
// WPF's Canvas, Control and ContentControl. GraphArea draws the logic core's graph (stubs/GraphX) as labelled vertex
// boxes joined by lines, laid out in layers from the roots down (the tree layout with the logic core's LayerGap and
// the overlap-removal gaps); ZoomControl zooms its content with the mouse wheel.
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using GraphX.Logic.Algorithms.LayoutAlgorithms;
using GraphX.Logic.Models;
using QuikGraph;

namespace GraphX.Controls
{
    public enum EdgeDashStyle
    {
        Solid,
        Dot
    }

    /// <summary>One vertex: a box holding the vertex's text.</summary>
    public class VertexControl : ContentControl
    {
        public VertexControl(object vertex)
        {
            Vertex = vertex;
            Content = new Border
            {
                BorderBrush = Brushes.Gray,
                BorderThickness = new Thickness(1),
                Background = Brushes.White,
                Padding = new Thickness(6),
                Child = new TextBlock { Text = vertex?.ToString() }
            };
        }

        public object Vertex { get; }
    }

    /// <summary>One edge: a line from the source vertex's box to the target vertex's box.</summary>
    public class EdgeControl : Control
    {
        public static readonly DependencyProperty StrokeThicknessProperty = DependencyProperty.Register(
            nameof(StrokeThickness), typeof(double), typeof(EdgeControl), new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty DashStyleProperty = DependencyProperty.Register(
            nameof(DashStyle), typeof(EdgeDashStyle), typeof(EdgeControl), new FrameworkPropertyMetadata(EdgeDashStyle.Solid, FrameworkPropertyMetadataOptions.AffectsRender));

        public EdgeControl(VertexControl source, VertexControl target, object edge)
        {
            Source = source;
            Target = target;
            Edge = edge;
            IsHitTestVisible = false;
        }

        public VertexControl Source { get; }

        public VertexControl Target { get; }

        public object Edge { get; }

        public double StrokeThickness
        {
            get => (double)GetValue(StrokeThicknessProperty);
            set => SetValue(StrokeThicknessProperty, value);
        }

        public EdgeDashStyle DashStyle
        {
            get => (EdgeDashStyle)GetValue(DashStyleProperty);
            set => SetValue(DashStyleProperty, value);
        }

        internal bool ShowArrows { get; set; } = true;

        internal bool ShowLabel { get; set; }

        protected override void OnRender(DrawingContext drawingContext)
        {
            var from = Centre(Source);
            var to = Centre(Target);
            var pen = new Pen(Foreground ?? Brushes.Black, StrokeThickness)
            {
                DashStyle = DashStyle == EdgeDashStyle.Dot ? DashStyles.Dot : DashStyles.Solid
            };
            drawingContext.DrawLine(pen, from, to);

            if (ShowArrows && from != to)
            {
                var back = from - to;
                back.Normalize();
                var side = new Vector(-back.Y, back.X);
                var tip = to + back * (Target.DesiredSize.Height / 2);
                drawingContext.DrawLine(pen, tip, tip + back * 10 + side * 5);
                drawingContext.DrawLine(pen, tip, tip + back * 10 - side * 5);
            }
            if (ShowLabel)
            {
                var text = new FormattedText(Edge?.ToString() ?? string.Empty, CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                    new Typeface("Segoe UI"), 11, Brushes.Black, VisualTreeHelper.GetDpi(this).PixelsPerDip);
                drawingContext.DrawText(text, new Point((from.X + to.X) / 2, (from.Y + to.Y) / 2));
            }
        }

        private static Point Centre(VertexControl vertex)
        {
            return new Point(Canvas.GetLeft(vertex) + vertex.DesiredSize.Width / 2, Canvas.GetTop(vertex) + vertex.DesiredSize.Height / 2);
        }
    }

    /// <summary>The area that draws the graph held by LogicCore.</summary>
    public class GraphArea<TVertex, TEdge, TGraph> : Canvas
        where TGraph : class, IMutableBidirectionalGraph<TVertex, TEdge>
        where TEdge : IEdge<TVertex>
    {
        private readonly Dictionary<TVertex, VertexControl> _vertices = new();

        public GXLogicCore<TVertex, TEdge, TGraph> LogicCore { get; set; }

        /// <summary>The edges drawn by the last GenerateGraph, with their controls.</summary>
        public IDictionary<TEdge, EdgeControl> EdgesList { get; } = new Dictionary<TEdge, EdgeControl>();

        /// <summary>Creates the controls of LogicCore's graph and lays them out.</summary>
        public void GenerateGraph(bool generateAllEdges, bool dataContextToDataItem)
        {
            ClearLayout(true, true, true);
            var graph = LogicCore?.Graph;
            if (graph == null)
            {
                return;
            }
            foreach (var vertex in graph.Vertices)
            {
                var control = new VertexControl(vertex);
                if (dataContextToDataItem)
                {
                    control.DataContext = vertex;
                }
                _vertices[vertex] = control;
            }
            if (generateAllEdges)
            {
                foreach (var edge in graph.Edges)
                {
                    var control = new EdgeControl(_vertices[edge.Source], _vertices[edge.Target], edge);
                    if (dataContextToDataItem)
                    {
                        control.DataContext = edge;
                    }
                    EdgesList[edge] = control;
                    Children.Add(control);
                }
            }
            foreach (var control in _vertices.Values)
            {
                Children.Add(control);
            }
            RelayoutGraph(true);
        }

        /// <summary>
        /// Lays the vertices out in layers: the roots (no incoming edge) first, each other vertex one layer below the
        /// deepest of its sources; the layers LayerGap apart, the boxes in a layer the horizontal gap apart.
        /// </summary>
        public void RelayoutGraph(bool generateAllEdges)
        {
            var graph = LogicCore?.Graph;
            if (graph == null)
            {
                return;
            }
            // Only LayerGap and HorizontalGap are read from the logic core. The chosen layout,
            // overlap-removal and edge-routing algorithms, VerticalGap, EdgeCurvingEnabled and the
            // generateAllEdges argument are all ignored, whereas GraphX runs the selected
            // algorithms.
            var layerGap = (LogicCore.DefaultLayoutAlgorithmParams as SimpleTreeLayoutParameters)?.LayerGap ?? 50;
            var horizontalGap = (double)(LogicCore.DefaultOverlapRemovalAlgorithmParams?.HorizontalGap ?? 10);

            var layers = new Dictionary<TVertex, int>();
            foreach (var vertex in _vertices.Keys)
            {
                Layer(graph, vertex, layers, new HashSet<TVertex>());
            }

            double top = 0;
            foreach (var layer in layers.GroupBy(x => x.Value).OrderBy(x => x.Key))
            {
                double left = 0;
                double height = 0;
                foreach (var vertex in layer.Select(x => x.Key))
                {
                    var control = _vertices[vertex];
                    control.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                    SetLeft(control, left);
                    SetTop(control, top);
                    left += control.DesiredSize.Width + horizontalGap;
                    height = Math.Max(height, control.DesiredSize.Height);
                }
                top += height + layerGap;
            }
            foreach (var edge in EdgesList.Values)
            {
                edge.InvalidateVisual();
            }
        }

        public void ShowAllEdgesArrows(bool isEnabled)
        {
            foreach (var edge in EdgesList.Values)
            {
                edge.ShowArrows = isEnabled;
                edge.InvalidateVisual();
            }
        }

        public void ShowAllEdgesLabels(bool isEnabled)
        {
            foreach (var edge in EdgesList.Values)
            {
                edge.ShowLabel = isEnabled;
                edge.InvalidateVisual();
            }
        }

        /// <summary>Removes the drawn vertices and edges (the arguments say which in GraphX; here all go).</summary>
        public void ClearLayout(bool removeCustomObjects, bool clearStates, bool removeAllVisuals)
        {
            Children.Clear();
            _vertices.Clear();
            EdgesList.Clear();
        }

        private static int Layer(TGraph graph, TVertex vertex, Dictionary<TVertex, int> layers, HashSet<TVertex> path)
        {
            if (layers.TryGetValue(vertex, out var known))
            {
                return known;
            }
            if (!path.Add(vertex))
            {
                return 0; // a cycle: the vertex is placed where the cycle was entered
            }
            var layer = graph.InEdges(vertex).Select(x => Layer(graph, x.Source, layers, path) + 1).DefaultIfEmpty(0).Max();
            path.Remove(vertex);
            layers[vertex] = layer;
            return layer;
        }
    }

    /// <summary>Shows its content scaled; the mouse wheel zooms, ZoomToOriginal goes back to scale 1.</summary>
    public class ZoomControl : ContentControl
    {
        private readonly ScaleTransform _scale = new();

        /// <summary>
        /// This property is only stored: this stub draws no view finder, unlike GraphX's
        /// ZoomControl, whose view finder shows an overview of the content.
        /// </summary>
        public static readonly DependencyProperty ViewFinderVisibilityProperty = DependencyProperty.RegisterAttached(
            "ViewFinderVisibility", typeof(Visibility), typeof(ZoomControl), new PropertyMetadata(Visibility.Visible));

        public ZoomControl()
        {
            ClipToBounds = true;
        }

        public static Visibility GetViewFinderVisibility(DependencyObject obj) => (Visibility)obj.GetValue(ViewFinderVisibilityProperty);

        public static void SetViewFinderVisibility(DependencyObject obj, Visibility value) => obj.SetValue(ViewFinderVisibilityProperty, value);

        public void ZoomToOriginal()
        {
            _scale.ScaleX = 1;
            _scale.ScaleY = 1;
        }

        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);
            if (newContent is FrameworkElement element)
            {
                element.LayoutTransform = _scale;
            }
        }

        /// <summary>
        /// Each wheel event scales by 1.1 in or out, whatever the size of Delta. There is no
        /// dragging to pan, which GraphX's ZoomControl supports.
        /// </summary>
        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);
            var factor = e.Delta > 0 ? 1.1 : 1 / 1.1;
            _scale.ScaleX *= factor;
            _scale.ScaleY *= factor;
            e.Handled = true;
        }
    }
}
