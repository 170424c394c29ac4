// Stands in for Telerik UI for WPF (commercial, not served here): chart annotations, the track-ball
// behaviour and the series provider of namespace Telerik.Windows.Controls.ChartView.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Media;
using Telerik.Charting;

namespace Telerik.Windows.Controls.ChartView
{
    /// <summary>Something drawn over a cartesian chart's plot at values of its axes.</summary>
    public abstract class CartesianChartAnnotation : ChartElementPresenter
    {
        /// <summary>Drawn under the series (bands, zones) rather than over them.</summary>
        internal virtual bool BehindSeries => false;
    }

    /// <summary>A line across the plot at Value of Axis (vertical for a horizontal axis).</summary>
    public class CartesianGridLineAnnotation : CartesianChartAnnotation
    {
        /// <summary>
        /// Telerik's CartesianGridLineAnnotation can also show a Label, set up through
        /// LabelDefinition. This stub has neither property, so the line has no label.
        /// </summary>
        public static readonly DependencyProperty AxisProperty = DependencyProperty.Register(
            "Axis", typeof(CartesianAxis), typeof(CartesianGridLineAnnotation), new PropertyMetadata(null));

        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(object), typeof(CartesianGridLineAnnotation), new PropertyMetadata(null));

        public static readonly DependencyProperty StrokeProperty = DependencyProperty.Register(
            "Stroke", typeof(Brush), typeof(CartesianGridLineAnnotation), new PropertyMetadata(Brushes.Black));

        public static readonly DependencyProperty StrokeThicknessProperty = DependencyProperty.Register(
            "StrokeThickness", typeof(double), typeof(CartesianGridLineAnnotation), new PropertyMetadata(1.0));

        public CartesianAxis Axis
        {
            get => (CartesianAxis)GetValue(AxisProperty);
            set => SetValue(AxisProperty, value);
        }

        public object Value
        {
            get => GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public Brush Stroke
        {
            get => (Brush)GetValue(StrokeProperty);
            set => SetValue(StrokeProperty, value);
        }

        public double StrokeThickness
        {
            get => (double)GetValue(StrokeThicknessProperty);
            set => SetValue(StrokeThicknessProperty, value);
        }
    }

    /// <summary>A band across the plot from From to To of Axis.</summary>
    public class CartesianPlotBandAnnotation : CartesianChartAnnotation
    {
        public static readonly DependencyProperty AxisProperty = DependencyProperty.Register(
            "Axis", typeof(CartesianAxis), typeof(CartesianPlotBandAnnotation), new PropertyMetadata(null));

        public static readonly DependencyProperty FromProperty = DependencyProperty.Register(
            "From", typeof(object), typeof(CartesianPlotBandAnnotation), new PropertyMetadata(null));

        public static readonly DependencyProperty ToProperty = DependencyProperty.Register(
            "To", typeof(object), typeof(CartesianPlotBandAnnotation), new PropertyMetadata(null));

        public static readonly DependencyProperty FillProperty = DependencyProperty.Register(
            "Fill", typeof(Brush), typeof(CartesianPlotBandAnnotation), new PropertyMetadata(null));

        public static readonly DependencyProperty StrokeProperty = DependencyProperty.Register(
            "Stroke", typeof(Brush), typeof(CartesianPlotBandAnnotation), new PropertyMetadata(null));

        public static readonly DependencyProperty StrokeThicknessProperty = DependencyProperty.Register(
            "StrokeThickness", typeof(double), typeof(CartesianPlotBandAnnotation), new PropertyMetadata(0.0));

        public CartesianAxis Axis
        {
            get => (CartesianAxis)GetValue(AxisProperty);
            set => SetValue(AxisProperty, value);
        }

        public object From
        {
            get => GetValue(FromProperty);
            set => SetValue(FromProperty, value);
        }

        public object To
        {
            get => GetValue(ToProperty);
            set => SetValue(ToProperty, value);
        }

        public Brush Fill
        {
            get => (Brush)GetValue(FillProperty);
            set => SetValue(FillProperty, value);
        }

        public Brush Stroke
        {
            get => (Brush)GetValue(StrokeProperty);
            set => SetValue(StrokeProperty, value);
        }

        public double StrokeThickness
        {
            get => (double)GetValue(StrokeThicknessProperty);
            set => SetValue(StrokeThicknessProperty, value);
        }

        internal override bool BehindSeries => true;
    }

    /// <summary>A rectangle of the plot between values of both axes; a bound left null is the plot's edge.</summary>
    public class CartesianMarkedZoneAnnotation : CartesianChartAnnotation
    {
        public static readonly DependencyProperty HorizontalAxisProperty = DependencyProperty.Register(
            "HorizontalAxis", typeof(CartesianAxis), typeof(CartesianMarkedZoneAnnotation), new PropertyMetadata(null));

        public static readonly DependencyProperty VerticalAxisProperty = DependencyProperty.Register(
            "VerticalAxis", typeof(CartesianAxis), typeof(CartesianMarkedZoneAnnotation), new PropertyMetadata(null));

        public static readonly DependencyProperty HorizontalFromProperty = DependencyProperty.Register(
            "HorizontalFrom", typeof(object), typeof(CartesianMarkedZoneAnnotation), new PropertyMetadata(null));

        public static readonly DependencyProperty HorizontalToProperty = DependencyProperty.Register(
            "HorizontalTo", typeof(object), typeof(CartesianMarkedZoneAnnotation), new PropertyMetadata(null));

        public static readonly DependencyProperty VerticalFromProperty = DependencyProperty.Register(
            "VerticalFrom", typeof(object), typeof(CartesianMarkedZoneAnnotation), new PropertyMetadata(null));

        public static readonly DependencyProperty VerticalToProperty = DependencyProperty.Register(
            "VerticalTo", typeof(object), typeof(CartesianMarkedZoneAnnotation), new PropertyMetadata(null));

        public static readonly DependencyProperty FillProperty = DependencyProperty.Register(
            "Fill", typeof(Brush), typeof(CartesianMarkedZoneAnnotation), new PropertyMetadata(null));

        public static readonly DependencyProperty StrokeProperty = DependencyProperty.Register(
            "Stroke", typeof(Brush), typeof(CartesianMarkedZoneAnnotation), new PropertyMetadata(null));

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

        public object HorizontalFrom
        {
            get => GetValue(HorizontalFromProperty);
            set => SetValue(HorizontalFromProperty, value);
        }

        public object HorizontalTo
        {
            get => GetValue(HorizontalToProperty);
            set => SetValue(HorizontalToProperty, value);
        }

        public object VerticalFrom
        {
            get => GetValue(VerticalFromProperty);
            set => SetValue(VerticalFromProperty, value);
        }

        public object VerticalTo
        {
            get => GetValue(VerticalToProperty);
            set => SetValue(VerticalToProperty, value);
        }

        public Brush Fill
        {
            get => (Brush)GetValue(FillProperty);
            set => SetValue(FillProperty, value);
        }

        public Brush Stroke
        {
            get => (Brush)GetValue(StrokeProperty);
            set => SetValue(StrokeProperty, value);
        }

        internal override bool BehindSeries => true;
    }

    /// <summary>Content (shown as text) at a point given by a value of each of the chart's axes.</summary>
    public class CartesianCustomAnnotation : CartesianChartAnnotation
    {
        public static readonly DependencyProperty HorizontalValueProperty = DependencyProperty.Register(
            "HorizontalValue", typeof(object), typeof(CartesianCustomAnnotation), new PropertyMetadata(null));

        public static readonly DependencyProperty VerticalValueProperty = DependencyProperty.Register(
            "VerticalValue", typeof(object), typeof(CartesianCustomAnnotation), new PropertyMetadata(null));

        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register(
            "Content", typeof(object), typeof(CartesianCustomAnnotation), new PropertyMetadata(null));

        public object HorizontalValue
        {
            get => GetValue(HorizontalValueProperty);
            set => SetValue(HorizontalValueProperty, value);
        }

        public object VerticalValue
        {
            get => GetValue(VerticalValueProperty);
            set => SetValue(VerticalValueProperty, value);
        }

        public object Content
        {
            get => GetValue(ContentProperty);
            set => SetValue(ContentProperty, value);
        }
    }

    /// <summary>A behaviour of a chart (e.g. the track ball), told about the mouse over the chart.</summary>
    public abstract class ChartBehavior
    {
        internal RadChartBase Chart { get; set; }
    }

    /// <summary>One series' point under the track ball.</summary>
    public class DataPointInfo
    {
        public DataPoint DataPoint { get; internal set; }

        public ChartSeries Series { get; internal set; }

        /// <summary>What the track ball shows for this point; the handler of TrackInfoUpdated may change it.</summary>
        public object DisplayContent { get; set; }
    }

    /// <summary>The points under the track ball: one per series, and the closest of them.</summary>
    public class ChartDataContext
    {
        public DataPointInfo ClosestDataPoint { get; internal set; }

        public List<DataPointInfo> DataPointInfos { get; } = new List<DataPointInfo>();
    }

    public class TrackBallInfoEventArgs : EventArgs
    {
        public TrackBallInfoEventArgs(ChartDataContext context)
        {
            Context = context;
        }

        public ChartDataContext Context { get; }

        /// <summary>Heading of the track ball's readout; the handler may set it.</summary>
        public object Header { get; set; }
    }

    /// <summary>Follows the mouse across the chart: finds each series' point nearest to it, tells TrackInfoUpdated, and the chart shows a readout.</summary>
    public class ChartTrackBallBehavior : ChartBehavior
    {
        /// <summary>
        /// In this stub the event is raised only when the chart calls Update. Telerik's
        /// ChartTrackBallBehavior raises TrackInfoUpdated itself as the pointer moves over the
        /// chart. It also has ShowTrackInfo and ShowIntersectionPoints, which this stub lacks.
        /// </summary>
        public event EventHandler<TrackBallInfoEventArgs> TrackInfoUpdated;

        internal TrackBallInfoEventArgs Update(ChartDataContext context, object header)
        {
            var args = new TrackBallInfoEventArgs(context) { Header = header };
            TrackInfoUpdated?.Invoke(this, args);
            return args;
        }
    }

    /// <summary>Chooses the descriptor a source item's series is made from.</summary>
    public class ChartSeriesDescriptorSelector
    {
        public virtual ChartSeriesDescriptor SelectDescriptor(ChartSeriesProvider provider, object context) => null;
    }

    /// <summary>Makes a series for one source item: of Style's target type (a line series when none), styled with Style, its items read from ItemsSourcePath.</summary>
    public class ChartSeriesDescriptor : DependencyObject
    {
        private Style _style;
        private string _itemsSourcePath;

        internal event EventHandler Changed;

        public Style Style
        {
            get => _style;
            set { _style = value; Changed?.Invoke(this, EventArgs.Empty); }
        }

        public string ItemsSourcePath
        {
            get => _itemsSourcePath;
            set { _itemsSourcePath = value; Changed?.Invoke(this, EventArgs.Empty); }
        }

        /// <summary>
        /// Telerik's ChartSeriesDescriptor also has TypePath, which names the series type. This
        /// stub has no TypePath, so the type comes only from Style's TargetType. When that is
        /// missing, abstract or not a series, the stub makes a LineSeries.
        /// </summary>
        internal virtual ChartSeries CreateInstance(object context)
        {
            var type = Style?.TargetType;
            var series = type != null && typeof(ChartSeries).IsAssignableFrom(type) && !type.IsAbstract
                ? (ChartSeries)Activator.CreateInstance(type)
                : new LineSeries();
            series.DataContext = context;
            if (Style != null) series.Style = Style;
            series.ItemsSource = string.IsNullOrEmpty(ItemsSourcePath)
                ? context as IEnumerable
                : new PropertyNameDataPointBinding(ItemsSourcePath).GetValue(context) as IEnumerable;
            return series;
        }
    }

    /// <summary>A descriptor for categorical series: CategoryPath and ValuePath name the items' properties.</summary>
    public class CategoricalSeriesDescriptor : ChartSeriesDescriptor
    {
        public string CategoryPath { get; set; }

        public string ValuePath { get; set; }

        internal override ChartSeries CreateInstance(object context)
        {
            var series = base.CreateInstance(context);
            if (series is CategoricalSeries categorical)
            {
                if (CategoryPath != null) categorical.CategoryBinding = new PropertyNameDataPointBinding(CategoryPath);
                if (ValuePath != null) categorical.ValueBinding = new PropertyNameDataPointBinding(ValuePath);
            }
            return series;
        }
    }

    /// <summary>Makes one series per item of Source for the chart it is set on.</summary>
    public class ChartSeriesProvider : FrameworkElement
    {
        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register(
            "Source", typeof(IEnumerable), typeof(ChartSeriesProvider), new PropertyMetadata(null, OnSourceChanged));

        public ChartSeriesProvider()
        {
            SeriesDescriptors.CollectionChanged += OnDescriptorsChanged;
        }

        internal event EventHandler Changed;

        public IEnumerable Source
        {
            get => (IEnumerable)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        public ObservableCollection<ChartSeriesDescriptor> SeriesDescriptors { get; } = new ObservableCollection<ChartSeriesDescriptor>();

        public ChartSeriesDescriptorSelector SeriesDescriptorSelector { get; set; }

        /// <summary>
        /// Telerik can tie a descriptor to one item of Source through the descriptor's
        /// CollectionIndex. This stub has no CollectionIndex. Without a selector, or when the
        /// selector returns null, every item gets the first descriptor. When there are no
        /// descriptors, the item gets no series.
        /// </summary>
        internal IEnumerable<ChartSeries> CreateSeries()
        {
            if (Source == null) yield break;
            foreach (var item in Source)
            {
                var descriptor = SeriesDescriptorSelector?.SelectDescriptor(this, item)
                                 ?? (SeriesDescriptors.Count > 0 ? SeriesDescriptors[0] : null);
                if (descriptor != null) yield return descriptor.CreateInstance(item);
            }
        }

        private void OnDescriptorsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
                foreach (ChartSeriesDescriptor d in e.NewItems) d.Changed += (s, a) => Changed?.Invoke(this, EventArgs.Empty);
            Changed?.Invoke(this, EventArgs.Empty);
        }

        private static void OnSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var provider = (ChartSeriesProvider)d;
            if (e.OldValue is INotifyCollectionChanged oldSource) oldSource.CollectionChanged -= provider.OnSourceItemsChanged;
            if (e.NewValue is INotifyCollectionChanged newSource) newSource.CollectionChanged += provider.OnSourceItemsChanged;
            provider.Changed?.Invoke(provider, EventArgs.Empty);
        }

        private void OnSourceItemsChanged(object sender, NotifyCollectionChangedEventArgs e) => Changed?.Invoke(this, EventArgs.Empty);
    }
}
