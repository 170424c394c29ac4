// Stands in for Telerik UI for WPF (commercial, not served here): the cartesian chart. It holds its axes,
// series, annotations and behaviours, and draws them itself: axes with ticks and labels, lines, areas,
// bars (stacked per category when asked), scatter points, OHLC boxes, annotations and a track-ball readout.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using Telerik.Charting;
using Telerik.Windows.Controls.ChartView;
using Telerik.Windows.Controls.Legend;

namespace Telerik.Windows.Controls
{
    /// <summary>The series, axes or annotations of a chart.</summary>
    public class PresenterCollection<T> : ObservableCollection<T> where T : ChartElementPresenter
    {
    }

    /// <summary>Base of the charts: their legend items, and the parts they hold as logical children (so bindings on them see the chart's DataContext).</summary>
    public abstract class RadChartBase : Control
    {
        private readonly List<object> _logicalChildren = new List<object>();

        /// <summary>Entries for a legend: one per series with LegendSettings, plus those added in code.</summary>
        public LegendItemCollection LegendItems { get; } = new LegendItemCollection();

        protected override IEnumerator LogicalChildren => _logicalChildren.ToList().GetEnumerator();

        internal IEnumerable<object> LogicalParts => _logicalChildren.ToList();

        internal void InvalidateChart()
        {
            InvalidateArrange();
            InvalidateVisual();
        }

        internal void Adopt(FrameworkElement element)
        {
            if (element == null) return;
            if (element is ChartElementPresenter presenter) presenter.Owner = this;
            if (element.Parent == null && !_logicalChildren.Contains(element))
            {
                AddLogicalChild(element);
                _logicalChildren.Add(element);
            }
            InvalidateChart();
        }

        internal void Release(FrameworkElement element)
        {
            if (element == null) return;
            if (element is ChartElementPresenter presenter && presenter.Owner == this) presenter.Owner = null;
            if (_logicalChildren.Remove(element)) RemoveLogicalChild(element);
            InvalidateChart();
        }
    }

    /// <summary>A chart of series on a horizontal and one or more vertical axes.</summary>
    [ContentProperty("Series")]
    public class RadCartesianChart : RadChartBase
    {
        public static readonly DependencyProperty HorizontalAxisProperty = DependencyProperty.Register(
            "HorizontalAxis", typeof(CartesianAxis), typeof(RadCartesianChart), new PropertyMetadata(null, OnPartChanged));

        public static readonly DependencyProperty VerticalAxisProperty = DependencyProperty.Register(
            "VerticalAxis", typeof(CartesianAxis), typeof(RadCartesianChart), new PropertyMetadata(null, OnPartChanged));

        public static readonly DependencyProperty SeriesProviderProperty = DependencyProperty.Register(
            "SeriesProvider", typeof(ChartSeriesProvider), typeof(RadCartesianChart), new PropertyMetadata(null, OnSeriesProviderChanged));

        private static readonly Color[] PaletteColors =
        {
            Color.FromRgb(0x1F, 0x77, 0xB4), Color.FromRgb(0xFF, 0x7F, 0x0E), Color.FromRgb(0x2C, 0xA0, 0x2C), Color.FromRgb(0xD6, 0x27, 0x28),
            Color.FromRgb(0x94, 0x67, 0xBD), Color.FromRgb(0x8C, 0x56, 0x4B), Color.FromRgb(0xE3, 0x77, 0xC2), Color.FromRgb(0x7F, 0x7F, 0x7F),
            Color.FromRgb(0xBC, 0xBD, 0x22), Color.FromRgb(0x17, 0xBE, 0xCF),
        };

        private readonly Dictionary<ChartSeries, LegendItem> _seriesLegendItems = new Dictionary<ChartSeries, LegendItem>();
        private readonly List<ChartSeries> _providedSeries = new List<ChartSeries>();
        private readonly List<UIElement> _pointVisuals = new List<UIElement>();
        private readonly CategoricalAxis _implicitCategoricalAxis = new CategoricalAxis();
        private readonly LinearAxis _implicitHorizontalAxis = new LinearAxis();
        private readonly LinearAxis _implicitVerticalAxis = new LinearAxis();
        private readonly List<PlottedSeries> _plotted = new List<PlottedSeries>();
        private Rect _plot;
        private CartesianAxis _primaryHorizontal, _primaryVertical;
        private Point? _mouse;
        private TrackBallInfoEventArgs _track;

        /// <summary>The area inside the axes where the series are drawn.</summary>
        public Rect PlotAreaClip => _plot;

        public RadCartesianChart()
        {
            Series.CollectionChanged += OnSeriesChanged;
            Annotations.CollectionChanged += OnAnnotationsChanged;
            Behaviors.CollectionChanged += OnBehaviorsChanged;
            ClipToBounds = true;
        }

        public CartesianAxis HorizontalAxis
        {
            get => (CartesianAxis)GetValue(HorizontalAxisProperty);
            set => SetValue(HorizontalAxisProperty, value);
        }

        public CartesianAxis VerticalAxis
        {
            get => (CartesianAxis)GetValue(VerticalAxisProperty);
            set => SetValue(VerticalAxisProperty, value);
        }

        public ChartSeriesProvider SeriesProvider
        {
            get => (ChartSeriesProvider)GetValue(SeriesProviderProperty);
            set => SetValue(SeriesProviderProperty, value);
        }

        public PresenterCollection<CartesianSeries> Series { get; } = new PresenterCollection<CartesianSeries>();

        public PresenterCollection<CartesianChartAnnotation> Annotations { get; } = new PresenterCollection<CartesianChartAnnotation>();

        public ObservableCollection<ChartBehavior> Behaviors { get; } = new ObservableCollection<ChartBehavior>();

        private static void OnPartChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var chart = (RadCartesianChart)d;
            chart.Release(e.OldValue as FrameworkElement);
            chart.Adopt(e.NewValue as FrameworkElement);
        }

        private static void OnSeriesProviderChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var chart = (RadCartesianChart)d;
            if (e.OldValue is ChartSeriesProvider oldProvider)
            {
                oldProvider.Changed -= chart.OnProviderChanged;
                chart.Release(oldProvider);
            }
            if (e.NewValue is ChartSeriesProvider newProvider)
            {
                chart.Adopt(newProvider);
                newProvider.Changed += chart.OnProviderChanged;
            }
            chart.OnProviderChanged(chart, EventArgs.Empty);
        }

        private void OnProviderChanged(object sender, EventArgs e)
        {
            foreach (var series in _providedSeries) Series.Remove((CartesianSeries)series);
            _providedSeries.Clear();
            if (SeriesProvider == null) return;
            foreach (var series in SeriesProvider.CreateSeries().OfType<CartesianSeries>())
            {
                _providedSeries.Add(series);
                Series.Add(series);
            }
        }

        private void OnSeriesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var removed = e.Action == NotifyCollectionChangedAction.Reset ? _seriesLegendItems.Keys.Cast<CartesianSeries>().Where(s => !Series.Contains(s)).ToList()
                : e.OldItems?.Cast<CartesianSeries>().ToList() ?? new List<CartesianSeries>();
            foreach (var series in removed)
            {
                Release(series);
                if (_seriesLegendItems.TryGetValue(series, out var item))
                {
                    LegendItems.Remove(item);
                    _seriesLegendItems.Remove(series);
                }
            }
            foreach (var series in e.NewItems?.Cast<CartesianSeries>() ?? Enumerable.Empty<CartesianSeries>())
            {
                Adopt(series);
                if (series.LegendSettings != null && !_seriesLegendItems.ContainsKey(series))
                {
                    var item = new LegendItem { Title = series.LegendSettings.Title, MarkerFill = BrushOf(series) };
                    _seriesLegendItems[series] = item;
                    LegendItems.Add(item);
                }
            }
            InvalidateChart();
        }

        private void OnAnnotationsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null) foreach (FrameworkElement a in e.OldItems) Release(a);
            if (e.Action == NotifyCollectionChangedAction.Reset)
                foreach (var a in LogicalParts.OfType<CartesianChartAnnotation>().Where(a => !Annotations.Contains(a)).ToList()) Release(a);
            if (e.NewItems != null) foreach (FrameworkElement a in e.NewItems) Adopt(a);
            InvalidateChart();
        }

        private void OnBehaviorsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null) foreach (ChartBehavior b in e.NewItems) b.Chart = this;
        }

        private Brush BrushOf(ChartSeries series)
        {
            var own = (series as CartesianSeries)?.SeriesBrush;
            if (own != null) return own;
            var index = Math.Max(0, Series.IndexOf(series as CartesianSeries));
            return new SolidColorBrush(PaletteColors[index % PaletteColors.Length]);
        }

        // ---------------------------------------------------------------- layout and drawing

        private sealed class PlottedSeries
        {
            public CartesianSeries Series;
            public CartesianAxis Horizontal, Vertical;
            public readonly List<PlottedPoint> Points = new List<PlottedPoint>();
        }

        private sealed class PlottedPoint
        {
            public DataPoint DataPoint;
            public object X;
            public double Y0, Y1;        // base and top (bars, areas, stacks); Y1 alone for lines and points
            public double Open, Close, High, Low;
            public Point Screen;
            public Rect Box;
        }

        private IEnumerable<CartesianAxis> VerticalAxes => _plotted.Select(p => p.Vertical).Append(_primaryVertical).Distinct();

        private IEnumerable<CartesianAxis> HorizontalAxes => _plotted.Select(p => p.Horizontal).Append(_primaryHorizontal).Distinct();

        protected override Size MeasureOverride(Size constraint)
        {
            foreach (var visual in _pointVisuals) visual.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            return new Size(double.IsInfinity(constraint.Width) ? 300 : constraint.Width, double.IsInfinity(constraint.Height) ? 200 : constraint.Height);
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            ComputeLayout(arrangeBounds);
            ArrangePointTemplates();
            return arrangeBounds;
        }

        protected override int VisualChildrenCount => _pointVisuals.Count;

        protected override Visual GetVisualChild(int index) => _pointVisuals[index];

        /// <summary>Finds the axes' ranges from the series, the plot area inside the axes, and where each point lands.</summary>
        private void ComputeLayout(Size size)
        {
            _plotted.Clear();
            var hasCategorical = Series.Any(s => s is CategoricalSeries || s is OhlcSeriesBase);
            _primaryHorizontal = HorizontalAxis ?? (hasCategorical ? _implicitCategoricalAxis : _implicitHorizontalAxis);
            _primaryVertical = VerticalAxis ?? _implicitVerticalAxis;
            foreach (var series in Series)
                _plotted.Add(new PlottedSeries
                {
                    Series = series,
                    Horizontal = series.HorizontalAxis ?? _primaryHorizontal,
                    Vertical = series.VerticalAxis ?? _primaryVertical,
                });
            foreach (var axis in HorizontalAxes.Concat(VerticalAxes).Distinct()) axis.ResetRange();

            var stacks = new Dictionary<Tuple<CartesianAxis, object, object>, double>();
            foreach (var plotted in _plotted)
            {
                switch (plotted.Series)
                {
                    case CategoricalSeries categorical:
                        // Only ChartSeriesCombineMode.Stack stacks in this stub, and any other
                        // mode is drawn unstacked, unlike Telerik, which also stacks Stack100
                        // series, scaled so that each category totals 100 percent.
                        var stacked = categorical.CombineMode == ChartSeriesCombineMode.Stack;
                        var fromZero = categorical is BarSeries || categorical is AreaSeries;
                        foreach (var point in categorical.DataPoints)
                        {
                            if (double.IsNaN(point.Value)) continue;
                            double baseline = 0;
                            var key = Tuple.Create(plotted.Vertical, categorical.StackGroupKey, point.Category);
                            if (stacked && stacks.TryGetValue(key, out var below)) baseline = below;
                            var top = stacked ? baseline + point.Value : point.Value;
                            if (stacked) stacks[key] = top;
                            plotted.Points.Add(new PlottedPoint { DataPoint = point, X = point.Category, Y0 = baseline, Y1 = top });
                            plotted.Horizontal.Include(point.Category);
                            plotted.Vertical.Include(top);
                            if (fromZero || stacked) plotted.Vertical.Include(baseline);
                        }
                        break;
                    case ScatterPointSeries scatter:
                        foreach (var point in scatter.DataPoints)
                        {
                            if (double.IsNaN(point.XValue) || double.IsNaN(point.YValue)) continue;
                            plotted.Points.Add(new PlottedPoint { DataPoint = point, X = point.XValue, Y1 = point.YValue });
                            plotted.Horizontal.Include(point.XValue);
                            plotted.Vertical.Include(point.YValue);
                        }
                        break;
                    case OhlcSeriesBase ohlc:
                        foreach (var point in ohlc.DataPoints)
                        {
                            plotted.Points.Add(new PlottedPoint { DataPoint = point, X = point.Category, Open = point.Open, Close = point.Close, High = point.High, Low = point.Low, Y1 = point.Close });
                            plotted.Horizontal.Include(point.Category);
                            plotted.Vertical.Include(point.Low);
                            plotted.Vertical.Include(point.High);
                        }
                        break;
                }
            }
            foreach (var axis in HorizontalAxes.Concat(VerticalAxes).Distinct()) axis.CompleteRange();

            // Room for the axes: vertical axes side by side at the left and right, horizontal ones stacked below.
            double left = 0, right = 8, bottom = 0, topMargin = 8;
            foreach (var axis in VerticalAxes)
            {
                var width = VerticalAxisWidth(axis);
                if (axis.HorizontalLocation == AxisHorizontalLocation.Right) right += width; else left += width;
            }
            foreach (var axis in HorizontalAxes) bottom += HorizontalAxisHeight(axis);
            left = Math.Max(left, 8);
            _plot = new Rect(left, topMargin, Math.Max(1, size.Width - left - right), Math.Max(1, size.Height - topMargin - bottom));

            foreach (var plotted in _plotted)
            {
                var band = plotted.Horizontal.BandShare * _plot.Width;
                var clusters = BarClusters(plotted);
                foreach (var point in plotted.Points)
                {
                    var x = X(plotted.Horizontal, point.X);
                    point.Screen = new Point(x, Y(plotted.Vertical, point.Y1));
                    if (plotted.Series is BarSeries)
                    {
                        var slot = clusters.TryGetValue(point.X ?? "", out var c) ? c : Tuple.Create(0, 1);
                        var width = (band > 0 ? band : _plot.Width / 10) * 0.7 / slot.Item2;
                        var xLeft = x - width * slot.Item2 / 2 + width * slot.Item1;
                        var y0 = Y(plotted.Vertical, point.Y0);
                        point.Box = new Rect(new Point(xLeft, y0), new Point(xLeft + width, point.Screen.Y));
                    }
                    else if (plotted.Series is OhlcSeriesBase)
                    {
                        var width = (band > 0 ? band : _plot.Width / 10) * 0.6;
                        point.Box = new Rect(new Point(x - width / 2, Y(plotted.Vertical, point.High)), new Point(x + width / 2, Y(plotted.Vertical, point.Low)));
                    }
                    else
                    {
                        point.Box = new Rect(point.Screen.X - 5, point.Screen.Y - 5, 10, 10);
                    }
                }
            }
        }

        /// <summary>For one bar series: per category, its slot among the bar clusters at that category (a stack group is one cluster).</summary>
        private Dictionary<object, Tuple<int, int>> BarClusters(PlottedSeries plotted)
        {
            var result = new Dictionary<object, Tuple<int, int>>();
            if (!(plotted.Series is BarSeries)) return result;
            foreach (var point in plotted.Points)
            {
                var category = point.X ?? "";
                var keys = new List<object>();
                foreach (var other in _plotted.Where(p => p.Series is BarSeries && p.Horizontal == plotted.Horizontal && p.Points.Any(q => Equals(q.X ?? "", category))))
                {
                    var bar = (BarSeries)other.Series;
                    object key = bar.CombineMode == ChartSeriesCombineMode.Stack ? Tuple.Create("stack", bar.StackGroupKey) : bar;
                    if (!keys.Contains(key)) keys.Add(key);
                }
                var own = (BarSeries)plotted.Series;
                object ownKey = own.CombineMode == ChartSeriesCombineMode.Stack ? Tuple.Create("stack", own.StackGroupKey) : own;
                result[category] = Tuple.Create(Math.Max(0, keys.IndexOf(ownKey)), Math.Max(1, keys.Count));
            }
            return result;
        }

        private double X(CartesianAxis axis, object value) => _plot.Left + axis.Normalize(value) * _plot.Width;

        private double Y(CartesianAxis axis, object value) => _plot.Bottom - axis.Normalize(value) * _plot.Height;

        private void ArrangePointTemplates()
        {
            var wanted = _plotted.Where(p => p.Series.PointTemplate != null).SelectMany(p => p.Points.Select(q => Tuple.Create(p.Series.PointTemplate, q))).ToList();
            var current = _pointVisuals.OfType<ContentPresenter>().ToList();
            var same = current.Count == wanted.Count && current.Zip(wanted, (c, w) => c.Content == w.Item2.DataPoint && c.ContentTemplate == w.Item1).All(b => b);
            if (!same)
            {
                foreach (var visual in _pointVisuals) RemoveVisualChild(visual);
                _pointVisuals.Clear();
                foreach (var w in wanted)
                {
                    var presenter = new ContentPresenter { Content = w.Item2.DataPoint, ContentTemplate = w.Item1 };
                    _pointVisuals.Add(presenter);
                    AddVisualChild(presenter);
                }
            }
            for (var i = 0; i < wanted.Count; i++)
            {
                var box = wanted[i].Item2.Box;
                _pointVisuals[i].Measure(box.Size);
                _pointVisuals[i].Arrange(box);
            }
        }

        protected override void OnRender(DrawingContext dc)
        {
            var size = RenderSize;
            if (size.Width <= 0 || size.Height <= 0) return;
            ComputeLayout(size);
            if (Background != null) dc.DrawRectangle(Background, null, new Rect(size));

            dc.PushClip(new RectangleGeometry(_plot));
            foreach (var annotation in Annotations.Where(a => a.BehindSeries && a.Visibility == Visibility.Visible)) DrawAnnotation(dc, annotation);
            for (var i = 0; i < _plotted.Count; i++)
                if (_plotted[i].Series.Visibility == Visibility.Visible) DrawSeries(dc, _plotted[i]);
            foreach (var annotation in Annotations.Where(a => !a.BehindSeries && a.Visibility == Visibility.Visible)) DrawAnnotation(dc, annotation);
            dc.Pop();

            DrawAxes(dc);
            DrawTrackBall(dc);
        }

        private void DrawSeries(DrawingContext dc, PlottedSeries plotted)
        {
            var series = plotted.Series;
            var brush = BrushOf(series);
            var points = plotted.Points;
            switch (series)
            {
                case BarSeries _:
                    foreach (var p in points) dc.DrawRectangle(brush, null, p.Box);
                    break;
                case CategoricalStrokedSeries stroked:
                    var pen = new Pen(stroked.Stroke ?? brush, stroked.StrokeThickness);
                    if (stroked.DashArray != null) pen.DashStyle = new DashStyle(stroked.DashArray, 0);
                    if (stroked is AreaSeries area && points.Count > 0)
                    {
                        var areaGeometry = new StreamGeometry();
                        using (var ctx = areaGeometry.Open())
                        {
                            ctx.BeginFigure(new Point(points[0].Screen.X, Y(plotted.Vertical, points[0].Y0)), true, true);
                            foreach (var p in points) ctx.LineTo(p.Screen, false, false);
                            for (var i = points.Count - 1; i >= 0; i--) ctx.LineTo(new Point(points[i].Screen.X, Y(plotted.Vertical, points[i].Y0)), false, false);
                        }
                        var fill = area.Fill ?? brush.CloneCurrentValue();
                        if (area.Fill == null) fill.Opacity = 0.5;
                        dc.DrawGeometry(fill, null, areaGeometry);
                    }
                    DrawPolyline(dc, pen, points.Select(p => p.Screen));
                    break;
                case ScatterLineSeries scatterLine:
                    DrawPolyline(dc, new Pen(scatterLine.Stroke ?? brush, scatterLine.StrokeThickness), points.Select(p => p.Screen));
                    DrawDots(dc, scatterLine, brush, points);
                    break;
                case ScatterPointSeries scatter:
                    DrawDots(dc, scatter, brush, points);
                    break;
                case OhlcSeriesBase ohlc when ohlc.PointTemplate == null:
                    var ohlcPen = new Pen(brush, 1);
                    foreach (var p in points)
                    {
                        var x = p.Screen.X;
                        dc.DrawLine(ohlcPen, new Point(x, Y(plotted.Vertical, p.High)), new Point(x, Y(plotted.Vertical, p.Low)));
                        var box = new Rect(new Point(p.Box.Left, Y(plotted.Vertical, p.Open)), new Point(p.Box.Right, Y(plotted.Vertical, p.Close)));
                        dc.DrawRectangle(p.Open > p.Close ? brush : Brushes.White, ohlcPen, box);
                    }
                    break;
                case CategoricalSeries _:
                    DrawPolyline(dc, new Pen(brush, 2), points.Select(p => p.Screen));
                    break;
            }
        }

        private static void DrawDots(DrawingContext dc, ScatterPointSeries series, Brush brush, IEnumerable<PlottedPoint> points)
        {
            var size = series.PointSize;
            if (size.IsEmpty || size.Width <= 0 || size.Height <= 0 || series.PointTemplate != null) return;
            foreach (var p in points) dc.DrawEllipse(brush, null, p.Screen, size.Width / 2, size.Height / 2);
        }

        private static void DrawPolyline(DrawingContext dc, Pen pen, IEnumerable<Point> points)
        {
            var list = points.Where(p => !double.IsNaN(p.X) && !double.IsNaN(p.Y)).ToList();
            if (list.Count < 2) return;
            var geometry = new StreamGeometry();
            using (var ctx = geometry.Open())
            {
                ctx.BeginFigure(list[0], false, false);
                ctx.PolyLineTo(list.Skip(1).ToList(), true, true);
            }
            dc.DrawGeometry(null, pen, geometry);
        }

        private bool IsHorizontal(CartesianAxis axis) => axis != null && (axis == _primaryHorizontal || HorizontalAxes.Contains(axis));

        private void DrawAnnotation(DrawingContext dc, CartesianChartAnnotation annotation)
        {
            dc.PushOpacity(annotation.Opacity);
            switch (annotation)
            {
                case CartesianPlotBandAnnotation band:
                {
                    var axis = band.Axis ?? _primaryVertical;
                    var rect = IsHorizontal(axis)
                        ? new Rect(new Point(X(axis, band.From), _plot.Top), new Point(X(axis, band.To), _plot.Bottom))
                        : new Rect(new Point(_plot.Left, Y(axis, band.From)), new Point(_plot.Right, Y(axis, band.To)));
                    if (!rect.IsEmpty && !double.IsNaN(rect.Width) && !double.IsNaN(rect.Height))
                        dc.DrawRectangle(band.Fill, band.Stroke == null || band.StrokeThickness <= 0 ? null : new Pen(band.Stroke, band.StrokeThickness), rect);
                    break;
                }
                case CartesianMarkedZoneAnnotation zone:
                {
                    var h = zone.HorizontalAxis ?? _primaryHorizontal;
                    var v = zone.VerticalAxis ?? _primaryVertical;
                    var x0 = zone.HorizontalFrom == null ? _plot.Left : X(h, zone.HorizontalFrom);
                    var x1 = zone.HorizontalTo == null ? _plot.Right : X(h, zone.HorizontalTo);
                    var y0 = zone.VerticalFrom == null ? _plot.Bottom : Y(v, zone.VerticalFrom);
                    var y1 = zone.VerticalTo == null ? _plot.Top : Y(v, zone.VerticalTo);
                    if (new[] { x0, x1, y0, y1 }.All(c => !double.IsNaN(c)))
                        dc.DrawRectangle(zone.Fill, zone.Stroke == null ? null : new Pen(zone.Stroke, 1), new Rect(new Point(x0, y0), new Point(x1, y1)));
                    break;
                }
                case CartesianGridLineAnnotation line:
                {
                    var axis = line.Axis ?? _primaryVertical;
                    var pen = new Pen(line.Stroke ?? Brushes.Black, line.StrokeThickness);
                    if (IsHorizontal(axis))
                    {
                        var x = X(axis, line.Value);
                        if (!double.IsNaN(x)) dc.DrawLine(pen, new Point(x, _plot.Top), new Point(x, _plot.Bottom));
                    }
                    else
                    {
                        var y = Y(axis, line.Value);
                        if (!double.IsNaN(y)) dc.DrawLine(pen, new Point(_plot.Left, y), new Point(_plot.Right, y));
                    }
                    break;
                }
                case CartesianCustomAnnotation custom:
                {
                    var x = X(_primaryHorizontal, custom.HorizontalValue);
                    var y = Y(_primaryVertical, custom.VerticalValue);
                    if (double.IsNaN(x) || double.IsNaN(y) || custom.Content == null) break;
                    var text = Text(Convert.ToString(custom.Content, CultureInfo.CurrentCulture), custom);
                    dc.DrawEllipse(custom.Foreground ?? Brushes.Black, null, new Point(x, y), 3, 3);
                    dc.DrawText(text, new Point(x + 4, y - text.Height - 2));
                    break;
                }
            }
            dc.Pop();
        }

        private FormattedText Text(string text, Control font, Brush brush = null) =>
            new FormattedText(text ?? "", CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                new Typeface(font.FontFamily, font.FontStyle, font.FontWeight, font.FontStretch), font.FontSize,
                brush ?? font.Foreground ?? Brushes.Black, VisualTreeHelper.GetDpi(this).PixelsPerDip);

        private double VerticalAxisWidth(CartesianAxis axis)
        {
            var labels = axis.Ticks().Where(t => t.Value != null).Select(t => Text(t.Value, axis).Width).DefaultIfEmpty(0).Max();
            var title = axis.Title == null ? 0 : Text(Convert.ToString(axis.Title, CultureInfo.CurrentCulture), axis).Height + 4;
            return labels + 10 + title;
        }

        private double HorizontalAxisHeight(CartesianAxis axis)
        {
            var texts = axis.Ticks().Where(t => t.Value != null).Select(t => Text(t.Value, axis)).ToList();
            var labels = texts.Count == 0 ? 0
                : axis.LabelFitMode == AxisLabelFitMode.Rotate ? texts.Max(t => (t.Width + t.Height) * Math.Sqrt(0.5))
                : texts.Max(t => t.Height);
            var title = axis.Title == null ? 0 : Text(Convert.ToString(axis.Title, CultureInfo.CurrentCulture), axis).Height + 4;
            return labels + 10 + title;
        }

        private void DrawAxes(DrawingContext dc)
        {
            double leftEdge = _plot.Left, rightEdge = _plot.Right, bottomEdge = _plot.Bottom;
            foreach (var axis in VerticalAxes)
            {
                if (axis.Visibility != Visibility.Visible) continue;
                var pen = new Pen(axis.Foreground ?? Brushes.Black, 1);
                var onRight = axis.HorizontalLocation == AxisHorizontalLocation.Right;
                var x = onRight ? rightEdge : leftEdge;
                var sign = onRight ? 1 : -1;
                dc.DrawLine(pen, new Point(x, _plot.Top), new Point(x, _plot.Bottom));
                foreach (var tick in axis.Ticks())
                {
                    var y = _plot.Bottom - tick.Key * _plot.Height;
                    if (double.IsNaN(y)) continue;
                    dc.DrawLine(pen, new Point(x, y), new Point(x + 4 * sign, y));
                    if (tick.Value == null) continue;
                    var text = Text(tick.Value, axis);
                    dc.DrawText(text, new Point(onRight ? x + 6 : x - 6 - text.Width, y - text.Height / 2));
                }
                var width = VerticalAxisWidth(axis);
                if (axis.Title != null)
                {
                    var title = Text(Convert.ToString(axis.Title, CultureInfo.CurrentCulture), axis);
                    var tx = onRight ? x + width - title.Height : x - width;
                    dc.PushTransform(new RotateTransform(-90, tx, _plot.Top + _plot.Height / 2));
                    dc.DrawText(title, new Point(tx - title.Width / 2, _plot.Top + _plot.Height / 2));
                    dc.Pop();
                }
                if (onRight) rightEdge += width; else leftEdge -= width;
            }
            foreach (var axis in HorizontalAxes)
            {
                if (axis.Visibility != Visibility.Visible) continue;
                var pen = new Pen(axis.Foreground ?? Brushes.Black, 1);
                var y = bottomEdge;
                dc.DrawLine(pen, new Point(_plot.Left, y), new Point(_plot.Right, y));
                foreach (var tick in axis.Ticks())
                {
                    var x = _plot.Left + tick.Key * _plot.Width;
                    if (double.IsNaN(x)) continue;
                    dc.DrawLine(pen, new Point(x, y), new Point(x, y + 4));
                    if (tick.Value == null) continue;
                    var text = Text(tick.Value, axis);
                    // Rotate is the only fit mode that changes the labels here, so any other mode
                    // is drawn like None, unlike Telerik, which lays MultiLine labels out on
                    // alternating rows.
                    if (axis.LabelFitMode == AxisLabelFitMode.Rotate)
                    {
                        dc.PushTransform(new RotateTransform(-45, x, y + 6));
                        dc.DrawText(text, new Point(x - text.Width, y + 6));
                        dc.Pop();
                    }
                    else
                    {
                        dc.DrawText(text, new Point(x - text.Width / 2, y + 6));
                    }
                }
                var height = HorizontalAxisHeight(axis);
                if (axis.Title != null)
                {
                    var title = Text(Convert.ToString(axis.Title, CultureInfo.CurrentCulture), axis);
                    dc.DrawText(title, new Point(_plot.Left + (_plot.Width - title.Width) / 2, y + height - title.Height));
                }
                bottomEdge += height;
            }
        }

        // ---------------------------------------------------------------- track ball

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!Behaviors.OfType<ChartTrackBallBehavior>().Any()) return;
            _mouse = e.GetPosition(this);
            UpdateTrackBall();
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            _mouse = null;
            _track = null;
            InvalidateVisual();
        }

        private void UpdateTrackBall()
        {
            _track = null;
            if (_mouse == null || !_plot.Contains(_mouse.Value)) { InvalidateVisual(); return; }
            var mouse = _mouse.Value;
            var context = new ChartDataContext();
            double closestDistance = double.PositiveInfinity;
            foreach (var plotted in _plotted)
            {
                var nearest = plotted.Points.Where(p => !double.IsNaN(p.Screen.X)).OrderBy(p => Math.Abs(p.Screen.X - mouse.X)).FirstOrDefault();
                if (nearest == null) continue;
                var name = plotted.Series.DisplayName ?? plotted.Series.LegendSettings?.Title;
                var info = new DataPointInfo
                {
                    DataPoint = nearest.DataPoint,
                    Series = plotted.Series,
                    DisplayContent = (name == null ? "" : name + ": ") + nearest.Y1.ToString("G4", CultureInfo.CurrentCulture),
                };
                context.DataPointInfos.Add(info);
                var distance = (nearest.Screen - mouse).Length;
                if (distance < closestDistance)
                {
                    closestDistance = distance;
                    context.ClosestDataPoint = info;
                }
            }
            if (context.ClosestDataPoint == null) { InvalidateVisual(); return; }
            var closest = _plotted.First(p => p.Series == context.ClosestDataPoint.Series);
            var header = closest.Horizontal.FormatLabel(closest.Points.First(p => p.DataPoint == context.ClosestDataPoint.DataPoint).X);
            foreach (var behavior in Behaviors.OfType<ChartTrackBallBehavior>()) _track = behavior.Update(context, header);
            InvalidateVisual();
        }

        private void DrawTrackBall(DrawingContext dc)
        {
            if (_track?.Context.ClosestDataPoint == null || _mouse == null) return;
            var plotted = _plotted.FirstOrDefault(p => p.Series == _track.Context.ClosestDataPoint.Series);
            var point = plotted?.Points.FirstOrDefault(p => p.DataPoint == _track.Context.ClosestDataPoint.DataPoint);
            if (point == null) return;
            dc.DrawLine(new Pen(Brushes.Gray, 1), new Point(point.Screen.X, _plot.Top), new Point(point.Screen.X, _plot.Bottom));
            var lines = new[] { _track.Header }.Concat(_track.Context.DataPointInfos.Select(i => i.DisplayContent))
                .Select(o => Convert.ToString(o, CultureInfo.CurrentCulture)).Where(s => !string.IsNullOrEmpty(s)).ToList();
            if (lines.Count == 0) return;
            var text = Text(string.Join(Environment.NewLine, lines), this, Brushes.Black);
            var x = point.Screen.X + 8 + text.Width + 8 > _plot.Right ? point.Screen.X - 16 - text.Width : point.Screen.X + 8;
            var box = new Rect(x, _plot.Top, text.Width + 8, text.Height + 8);
            dc.DrawRectangle(Brushes.White, new Pen(Brushes.Gray, 1), box);
            dc.DrawText(text, new Point(box.Left + 4, box.Top + 4));
        }
    }
}
