/*
 * Shows a graph in three SkiaSharp views: a plot area and two 20-unit axis strips. Setting Graph
 * or GraphParam through their bindable properties moves the Updated subscription from the old
 * object to the new one. Graph changes rebuild a shared path in data coordinates. GraphParam
 * changes and size changes recompute the scale and translation that map data to pixels, rebuild
 * the dashed tick lines and redraw. The paint handlers only clear their canvas and draw geometry
 * built beforehand, so that geometry has to be ready before a surface is invalidated.
 */
using System;
using System.Collections.Generic;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Ixsalin.Core;
using Ixsalin.Core.Graph;

namespace Ixsalin.IxsalinXamarin.Mac.Controls.Graph
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GraphViewer : ContentView
    {
        /// <summary>
        /// Bindable Property for Graph data collection.
        /// </summary>
        public static readonly BindableProperty GraphProperty =
            BindableProperty.Create(
                propertyName: "Graph",
                returnType: typeof(IGraph),
                declaringType: typeof(GraphViewer),
                defaultValue: null,
                defaultBindingMode: BindingMode.OneWay,
                propertyChanged: OnGraphChanged
                );

        /// <summary>
        /// Gets or sets the data collection.
        /// </summary>
        /// <value>The data collection.</value>
        public IGraph Graph
        {
            get
            {
                return (IGraph)GetValue(GraphProperty);
            }

            set
            {
                SetValue(GraphProperty, value);
            }
        }

        /// <summary>
        /// Bindable Property for Graph param.
        /// </summary>
        public static readonly BindableProperty GraphParamProperty =
            BindableProperty.Create(
                propertyName: "GraphParam",
                returnType: typeof(IGraphParam),
                declaringType: typeof(GraphViewer),
                defaultValue: null,
                defaultBindingMode: BindingMode.OneWay,
                propertyChanged: OnGraphParamChanged
                );

        /// <summary>
        /// Gets or sets the graph param.
        /// </summary>
        /// <value>The graph param.</value>
        public IGraphParam GraphParam
        {
            get
            {
                return (IGraphParam)GetValue(GraphParamProperty);
            }
            set
            {
                SetValue(GraphParamProperty, value);
            }
        }

        private static void OnGraphChanged(BindableObject obj, object oldValue, object newValue)
        {
            // The handler is static, so it recovers the instance from obj and reads the new value
            // back through the Graph getter instead of using newValue.
            GraphViewer graphViewer = obj as GraphViewer;
            if (graphViewer != null)
            {
                graphViewer.SetGraph(graphViewer.Graph);
            }
        }

        private static void OnGraphParamChanged(BindableObject obj, object oldValue, object newValue)
        {
            GraphViewer graphViewer = obj as GraphViewer;
            if (graphViewer != null)
            {
                graphViewer.SetGraphParam(graphViewer.GraphParam);
            }
        }

        public GraphViewer()
        {
            InitializeComponent();

            // Keyed by line ID; Redraw fills it with one GraphLineInfo per line.
            graphLines = new Dictionary<int, GraphLineInfo>();
            SizeChanged += OnSizeChanged;

            SKPaint testPaint = new SKPaint();
            testPaint.Color = new SKColor(0, 255, 0);
            testPaint.Style = SKPaintStyle.Stroke;
            testPaint.StrokeWidth = 2f;
            // Every redraw resets and refills this one path, which keeps its green 2-pixel stroke
            // paint.
            path = new IxsalinPath(new SKPath(), testPaint);

            xTickLines = new List<Line>();
            yTickLines = new List<Line>();

            // Scale and translate stay zero until AssertGraphParam runs with a non-null
            // GraphParam. Until then the plot canvas maps every path point onto the origin.
            scale = new SKPoint(0f, 0f);
            translate = new SKPoint(0f, 0f);

            // Width and Height may not be laid out yet, so AssertSize clamps negative sizes to
            // zero; OnSizeChanged runs it again later.
            AssertSize();

            Redraw();
        }

        private void SetGraph(IGraph collection)
        {
            // Unsubscribing first stops a replaced graph's Updated event from still redrawing this
            // viewer.
            if (graph != null)
            {
                graph.Updated -= OnDataCollectionUpdated;
            }
            graph = collection;
            if (graph != null)
            {
                graph.Updated += OnDataCollectionUpdated;
            }

            Redraw();
        }

        private void OnDataCollectionUpdated(object sender, EventArgs e)
        {
            Redraw();
        }

        private void Redraw()
        {
            if (graph == null)
            {
                return;
            }

            foreach (IGraphLine graphLine in graph.Lines)
            {
                path.path.Reset();
                graphLines.Clear();

                // Converts the line's pixel thickness into data units. With scaleY 2,
                // strokeThicknessScale is 0.5, so a StrokeThickness of 4 becomes 2 units, which is
                // 4 pixels again after scaling.
                double strokeThickness = (strokeThicknessScale * graphLine.StrokeThickness);

                List<SKPoint> points = new List<SKPoint>();
                IDataSet set = graphLine.Data;
                if (set != null)
                {
                    // Builds a band around the line: offset points are appended on one side and
                    // prepended on the other. For data (0,1) then (1,2) with thickness t, the list
                    // becomes (1,-2+t), (0,-1+t), (0,-1-t), (1,-2-t).
                    foreach (IDataPoint dataPoint in set.Data)
                    {
                        // Y is negated because canvas Y grows downward; the translation set in
                        // AssertGraphParam then brings YMax to the top edge.
                        points.Add(new SKPoint((float)dataPoint.X, (float)(-dataPoint.Y - strokeThickness)));
                        points.Insert(0, new SKPoint((float)dataPoint.X, (float)(-dataPoint.Y + strokeThickness)));
                    }
                }

                // close is false, so the band is drawn open and the two ends are not joined.
                path.path.AddPoly(points.ToArray(), false);

                graphLines.Add(graphLine.ID, new GraphLineInfo(graphLine, path));

                RedrawCanvas();
            }
        }

        private void RedrawCanvas()
        {
            // Requests a repaint of all three views, so their paint handlers draw the path and
            // tick lists built beforehand.
            GraphCanvas.InvalidateSurface();
            XAxisCanvas.InvalidateSurface();
            YAxisCanvas.InvalidateSurface();
        }

        private void SetGraphParam(IGraphParam param)
        {
            if (graphParam != null)
            {
                graphParam.Updated -= OnGraphParamUpdated;
            }
            graphParam = param;
            if (graphParam != null)
            {
                graphParam.Updated += OnGraphParamUpdated;
            }
            AssertGraphParam();
        }

        private void OnGraphParamUpdated(object sender, EventArgs e)
        {
            AssertGraphParam();
        }

        private void AssertGraphParam()
        {
            if (graphParam == null)
            {
                return;
            }

            // These are the holder's current laid-out sizes, which is why OnSizeChanged calls this
            // method again.
            double graphWidth = GraphCanvasHolder.Width;
            double graphHeight = GraphCanvasHolder.Height;

            // Pixels per data unit. For example, a width of 400 over an XRange of 20 gives scaleX
            // 20.
            double scaleX = graphWidth / graphParam.XRange();
            double scaleY = graphHeight / graphParam.YRange();

            scale.X = (float)scaleX;
            scale.Y = (float)scaleY;

            // Puts XMin at the left edge and YMax at the top. With XMin -10 and scaleX 20,
            // translate.X is 200, so x = 0 lands at pixel 200.
            translate.X = (float)(-(scaleX * graphParam.XMin));
            translate.Y = (float)(scaleY * graphParam.YMax);

            // Stroke thickness depends on the new scale, so the path must be rebuilt before the
            // axes are redone.
            strokeThicknessScale = 1 / scaleY;

            Redraw();

            AssertAxis();
        }

        private void AssertAxis()
        {
            // The lists are cleared before the null check, so a null GraphParam leaves no ticks.
            xTickLines.Clear();
            yTickLines.Clear();

            if (graphParam == null)
            {
                return;
            }

            double xMin = graphParam.XMin;
            double xMax = graphParam.XMax;
            double xRange = xMax - xMin;

            int xStart;
            int xIncrement;
            GetAxisValues(xRange, xMin, out xStart, out xIncrement);
            // Ticks start at the first multiple of the increment at or above the minimum and stop
            // strictly below the maximum.
            for (double x = xStart; x < xMax; x += xIncrement)
            {
                // Maps a data value to a pixel by its fraction of the range. With xMin -25, range
                // 50 and width 400, x = 0 lands at 200.
                double xScreen = XAxisCanvas.Width * ((x - graphParam.XMin) / xRange);
                AddXTick(xScreen, true);
            }

            double yMin = graphParam.YMin;
            double yMax = graphParam.YMax;
            double yRange = yMax - yMin;

            int yStart;
            int yIncrement;
            GetAxisValues(yRange, yMin, out yStart, out yIncrement);
            for (double y = yStart; y < yMax; y += yIncrement)
            {
                // Subtracting from Height flips the axis, so YMin sits at the bottom and YMax at
                // the top.
                double yScreen = YAxisCanvas.Height - (YAxisCanvas.Height * ((y - graphParam.YMin) / yRange));
                AddYTick(yScreen, true);
            }

            RedrawCanvas();
        }

        private static void GetAxisValues(double range, double min, out int start, out int increment)
        {
            // Aims at about five ticks, with at least 1 per tick, then rounds to a power of ten
            // times a factor of at least 1. A range of 50 gives 10, log10 of 1, power 10, factor
            // 1, so the increment is 10.
            int calculatedIncrement = Math.Max(1, Equation.ClosestInt(range / 5));
            int closestPower = Equation.ClosestInt(Math.Log10(calculatedIncrement));
            double powerIncrement = Math.Pow(10, closestPower);
            int factor = Equation.ClosestInt(calculatedIncrement / powerIncrement);
            if (factor < 1)
            {
                factor = 1;
            }
            increment = (int)(powerIncrement * factor);
            // Rounds down to a multiple of the increment, then steps up one if below min. For min
            // -23 and increment 10: floor(-2.3) is -3, so start is -30, which is below -23, so it
            // becomes -20.
            start = (int)(increment * Math.Floor(min / increment));
            if (start < min)
            {
                start = start + increment;
            }
        }

        private void AddXTick(double xPosition, bool includeTickLine)
        {
            if (includeTickLine)
            {
                // A new light gray, half-transparent dashed paint is created for each tick.
                SKPaint tickPaint = new SKPaint();
                tickPaint.Color = new SKColor(220, 220, 220, 127);
                tickPaint.Style = SKPaintStyle.Stroke;
                tickPaint.StrokeWidth = 2f;
                tickPaint.PathEffect = SKPathEffect.CreateDash(new float[] { 1, 1 }, 0);
                SKPoint startPoint = new SKPoint((float)xPosition, 0);
                // The tick spans from 0 to this control's Height, not the axis canvas height.
                SKPoint endPoint = new SKPoint((float)xPosition, (float)Height);
                Line line = new Line(startPoint, endPoint, tickPaint);
                xTickLines.Add(line);
            }
        }

        private void AddYTick(double yScreen, bool includeTickLine)
        {
            if (includeTickLine)
            {
                SKPaint tickPaint = new SKPaint();
                tickPaint.Color = new SKColor(220, 220, 220, 127);
                tickPaint.Style = SKPaintStyle.Stroke;
                tickPaint.StrokeWidth = 2f;
                tickPaint.PathEffect = SKPathEffect.CreateDash(new float[] { 1, 1 }, 0);
                SKPoint startPoint = new SKPoint(0, (float)yScreen);
                // The line runs across this control's full Width.
                SKPoint endPoint = new SKPoint((float)Width, (float)yScreen);
                Line line = new Line(startPoint, endPoint, tickPaint);
                yTickLines.Add(line);
            }
        }

        private void OnSizeChanged(object sender, EventArgs e)
        {
            // AssertSize runs first, so the canvases have their new size requests before the scale
            // is recomputed.
            AssertSize();
            AssertGraphParam();
        }

        private void AssertSize()
        {
            // 20 units are reserved for each axis strip, and the rest goes to the plot. Negative
            // results, for example before layout, are clamped to zero.
            double width = Width;
            double height = Height;
            double xAxisHeight = 20;
            double yAxisWidth = 20;
            double graphWidth = width - yAxisWidth;
            if (graphWidth < 0)
            {
                graphWidth = 0;
            }
            double graphHeight = height - xAxisHeight;
            if (graphHeight < 0)
            {
                graphHeight = 0;
            }

            GraphCanvasHolder.WidthRequest = graphWidth;
            GraphCanvasHolder.HeightRequest = graphHeight;

            XAxisCanvas.WidthRequest = graphWidth;
            XAxisCanvas.HeightRequest = xAxisHeight;

            YAxisCanvas.WidthRequest = yAxisWidth;
            YAxisCanvas.HeightRequest = graphHeight;
        }

        /// <summary>
        /// Holds information about a graph line
        /// </summary>
        private class GraphLineInfo
        {
            /// <summary>
            /// Pairs a data line with the path built for it.
            /// </summary>
            public GraphLineInfo(IGraphLine graphLine, IxsalinPath path)
            {
                GraphLine = graphLine;
                Path = path;
            }

            public IGraphLine GraphLine { get; private set; }
            public IxsalinPath Path { get; private set; }
        }

        void GraphHolderBlit(object sender, SKPaintSurfaceEventArgs args)
        {
            SKImageInfo info = args.Info;
            SKSurface surface = args.Surface;
            SKCanvas canvas = surface.Canvas;

            // The holder's surface is only cleared and draws nothing else.
            canvas.Clear();
        }

        void GraphBlit(object sender, SKPaintSurfaceEventArgs args)
        {
            SKImageInfo info = args.Info;
            SKSurface surface = args.Surface;
            SKCanvas canvas = surface.Canvas;

            canvas.Clear();

            // Translate is applied before Scale, so drawn points map to (scale times point) plus
            // translate, the offset in scaled units that AssertGraphParam gives.
            canvas.Translate(translate);
            canvas.Scale(scale);

            // The path is drawn with its own paint under the current transform.
            canvas.DrawIxsalinPath(path);
        }

        void XAxisBlit(object sender, SKPaintSurfaceEventArgs args)
        {
            SKImageInfo info = args.Info;
            SKSurface surface = args.Surface;
            SKCanvas canvas = surface.Canvas;

            canvas.Clear();

            // Only lines already built by AssertAxis are drawn here, so a GraphParam or size
            // change is needed before any ticks appear.
            foreach (Line line in xTickLines)
            {
                canvas.DrawLine(line);
            }
        }

        void YAxisBlit(object sender, SKPaintSurfaceEventArgs args)
        {
            SKImageInfo info = args.Info;
            SKSurface surface = args.Surface;
            SKCanvas canvas = surface.Canvas;

            canvas.Clear();

            foreach (Line line in yTickLines)
            {
                canvas.DrawLine(line);
            }
        }

        /// <summary>
        /// These are the objects whose Updated events this viewer is subscribed to, set by SetGraph
        /// and SetGraphParam.
        /// </summary>
        IGraph graph;
        IGraphParam graphParam;

        IxsalinPath path;
        List<Line> xTickLines;
        List<Line> yTickLines;
        /// <summary>
        /// Set only in AssertGraphParam and applied to the plot canvas in GraphBlit.
        /// </summary>
        SKPoint scale;
        SKPoint translate;
        /// <summary>
        /// Stays 0 until a GraphParam is applied, so bands built earlier have zero width.
        /// </summary>
        double strokeThicknessScale;
        /// <summary>
        /// Cleared and refilled on each Redraw pass.
        /// </summary>
        Dictionary<int, GraphLineInfo> graphLines;
    }
}
