// Stands in for Telerik UI for WPF (commercial, not served here): chart series of namespace
// Telerik.Windows.Controls.ChartView. A series holds its data points (added in code or made from
// ItemsSource through its value bindings); the chart that holds it draws them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Telerik.Charting;
using Telerik.Windows.Controls;

namespace Telerik.Windows.Controls.ChartView
{
    /// <summary>Base of the parts a chart holds (series, axes, annotations): a change to one redraws its chart.</summary>
    public abstract class ChartElementPresenter : Control
    {
        internal RadChartBase Owner { get; set; }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            Owner?.InvalidateChart();
        }
    }

    /// <summary>Reads one value of a data item for a chart (e.g. the X value of a scatter point).</summary>
    [TypeConverter(typeof(StringToDataPointBindingConverter))]
    public abstract class DataPointBinding : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public abstract object GetValue(object instance);

        protected void OnPropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>Reads the value of a property path (e.g. "Value" or "Data.Value") of the data item.</summary>
    public class PropertyNameDataPointBinding : DataPointBinding
    {
        private string _propertyName;

        public PropertyNameDataPointBinding() { }

        public PropertyNameDataPointBinding(string propertyName)
        {
            _propertyName = propertyName;
        }

        public string PropertyName
        {
            get => _propertyName;
            set { _propertyName = value; OnPropertyChanged(nameof(PropertyName)); }
        }

        public override object GetValue(object instance)
        {
            if (instance == null || string.IsNullOrEmpty(PropertyName)) return null;
            object current = instance;
            foreach (var part in PropertyName.Split('.'))
            {
                if (current == null) return null;
                var property = current.GetType().GetProperty(part, BindingFlags.Public | BindingFlags.Instance);
                if (property == null)
                    throw new ArgumentException($"{current.GetType().Name} has no property {part}.");
                current = property.GetValue(current, null);
            }
            return current;
        }
    }

    /// <summary>Turns a property name written in XAML into a <see cref="PropertyNameDataPointBinding"/>.</summary>
    public class StringToDataPointBindingConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) => sourceType == typeof(string);

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string name) return new PropertyNameDataPointBinding(name);
            return base.ConvertFrom(context, culture, value);
        }
    }

    /// <summary>The legend entry a series asks its chart for.</summary>
    public class SeriesLegendSettings
    {
        public string Title { get; set; }
    }

    /// <summary>Data points of a series; any change redraws the chart that holds the series.</summary>
    public class DataPointCollection<T> : ObservableCollection<T> where T : DataPoint
    {
        internal event EventHandler Changed;

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            item.PropertyChanged += OnPointChanged;
        }

        protected override void RemoveItem(int index)
        {
            this[index].PropertyChanged -= OnPointChanged;
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (var point in this) point.PropertyChanged -= OnPointChanged;
            base.ClearItems();
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnCollectionChanged(e);
            Changed?.Invoke(this, EventArgs.Empty);
        }

        private void OnPointChanged(object sender, PropertyChangedEventArgs e) => Changed?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>A series: its points, its name, its legend entry and the chart that holds it.</summary>
    public abstract class ChartSeries : ChartElementPresenter
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
            "ItemsSource", typeof(IEnumerable), typeof(ChartSeries), new PropertyMetadata(null, OnItemsSourceChanged));

        public static readonly DependencyProperty DisplayNameProperty = DependencyProperty.Register(
            "DisplayName", typeof(string), typeof(ChartSeries), new PropertyMetadata(null));

        public static readonly DependencyProperty LegendSettingsProperty = DependencyProperty.Register(
            "LegendSettings", typeof(SeriesLegendSettings), typeof(ChartSeries), new PropertyMetadata(null));

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public string DisplayName
        {
            get => (string)GetValue(DisplayNameProperty);
            set => SetValue(DisplayNameProperty, value);
        }

        public SeriesLegendSettings LegendSettings
        {
            get => (SeriesLegendSettings)GetValue(LegendSettingsProperty);
            set => SetValue(LegendSettingsProperty, value);
        }

        /// <summary>The chart that holds this series, or null.</summary>
        public RadChartBase Chart => Owner;

        internal abstract IEnumerable<DataPoint> Points { get; }

        /// <summary>Remakes the data points from ItemsSource through the series' value bindings.</summary>
        internal abstract void ReadItems();

        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var series = (ChartSeries)d;
            if (e.OldValue is INotifyCollectionChanged oldItems) oldItems.CollectionChanged -= series.OnItemsChanged;
            if (e.NewValue is INotifyCollectionChanged newItems) newItems.CollectionChanged += series.OnItemsChanged;
            series.ReadItems();
        }

        private void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e) => ReadItems();

        internal static double ToDouble(object value)
        {
            if (value == null) return double.NaN;
            if (value is DateTime time) return time.Ticks;
            try { return Convert.ToDouble(value, CultureInfo.InvariantCulture); }
            catch (Exception e) when (e is FormatException || e is InvalidCastException) { return double.NaN; }
        }

        internal static DataPointBinding Binding(DependencyObject d, DependencyProperty property) => (DataPointBinding)d.GetValue(property);

        internal void OnPointsChanged(object sender, EventArgs e) => Owner?.InvalidateChart();
    }

    /// <summary>A series whose points may be drawn by a template.</summary>
    public abstract class PointTemplateSeries : ChartSeries
    {
        public static readonly DependencyProperty PointTemplateProperty = DependencyProperty.Register(
            "PointTemplate", typeof(DataTemplate), typeof(PointTemplateSeries), new PropertyMetadata(null));

        public DataTemplate PointTemplate
        {
            get => (DataTemplate)GetValue(PointTemplateProperty);
            set => SetValue(PointTemplateProperty, value);
        }
    }

    /// <summary>A series on a horizontal and a vertical axis; an axis left null is the chart's own.</summary>
    public abstract class CartesianSeries : PointTemplateSeries
    {
        public static readonly DependencyProperty HorizontalAxisProperty = DependencyProperty.Register(
            "HorizontalAxis", typeof(CartesianAxis), typeof(CartesianSeries), new PropertyMetadata(null));

        public static readonly DependencyProperty VerticalAxisProperty = DependencyProperty.Register(
            "VerticalAxis", typeof(CartesianAxis), typeof(CartesianSeries), new PropertyMetadata(null));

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

        /// <summary>The brush the series draws with and shows in the legend; null when the chart's palette decides.</summary>
        internal abstract Brush SeriesBrush { get; }
    }

    /// <summary>A series of (category, value) points; stacked series add up per category.</summary>
    public class CategoricalSeries : CartesianSeries
    {
        public static readonly DependencyProperty CategoryBindingProperty = DependencyProperty.Register(
            "CategoryBinding", typeof(DataPointBinding), typeof(CategoricalSeries), new PropertyMetadata(null, (d, e) => ((ChartSeries)d).ReadItems()));

        public static readonly DependencyProperty ValueBindingProperty = DependencyProperty.Register(
            "ValueBinding", typeof(DataPointBinding), typeof(CategoricalSeries), new PropertyMetadata(null, (d, e) => ((ChartSeries)d).ReadItems()));

        public static readonly DependencyProperty CombineModeProperty = DependencyProperty.Register(
            "CombineMode", typeof(ChartSeriesCombineMode), typeof(CategoricalSeries), new PropertyMetadata(ChartSeriesCombineMode.None));

        public static readonly DependencyProperty StackGroupKeyProperty = DependencyProperty.Register(
            "StackGroupKey", typeof(object), typeof(CategoricalSeries), new PropertyMetadata(null));

        public CategoricalSeries()
        {
            DataPoints.Changed += OnPointsChanged;
        }

        public DataPointCollection<CategoricalDataPoint> DataPoints { get; } = new DataPointCollection<CategoricalDataPoint>();

        public DataPointBinding CategoryBinding
        {
            get => (DataPointBinding)GetValue(CategoryBindingProperty);
            set => SetValue(CategoryBindingProperty, value);
        }

        public DataPointBinding ValueBinding
        {
            get => (DataPointBinding)GetValue(ValueBindingProperty);
            set => SetValue(ValueBindingProperty, value);
        }

        public ChartSeriesCombineMode CombineMode
        {
            get => (ChartSeriesCombineMode)GetValue(CombineModeProperty);
            set => SetValue(CombineModeProperty, value);
        }

        public object StackGroupKey
        {
            get => GetValue(StackGroupKeyProperty);
            set => SetValue(StackGroupKeyProperty, value);
        }

        internal override IEnumerable<DataPoint> Points => DataPoints;

        internal override Brush SeriesBrush => null;

        internal override void ReadItems()
        {
            if (ItemsSource == null) return;
            DataPoints.Clear();
            foreach (var item in ItemsSource)
                DataPoints.Add(new CategoricalDataPoint
                {
                    DataItem = item,
                    Category = CategoryBinding?.GetValue(item),
                    Value = ValueBinding == null ? double.NaN : ToDouble(ValueBinding.GetValue(item)),
                });
        }
    }

    public class CategorySeries : CategoricalSeries
    {
    }

    /// <summary>A categorical series drawn with a stroke (lines, and the outline of areas).</summary>
    public class CategoricalStrokedSeries : CategoricalSeries
    {
        public static readonly DependencyProperty StrokeProperty = DependencyProperty.Register(
            "Stroke", typeof(Brush), typeof(CategoricalStrokedSeries), new PropertyMetadata(null));

        public static readonly DependencyProperty StrokeThicknessProperty = DependencyProperty.Register(
            "StrokeThickness", typeof(double), typeof(CategoricalStrokedSeries), new PropertyMetadata(2.0));

        public static readonly DependencyProperty DashArrayProperty = DependencyProperty.Register(
            "DashArray", typeof(DoubleCollection), typeof(CategoricalStrokedSeries), new PropertyMetadata(null));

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

        public DoubleCollection DashArray
        {
            get => (DoubleCollection)GetValue(DashArrayProperty);
            set => SetValue(DashArrayProperty, value);
        }

        internal override Brush SeriesBrush => Stroke;
    }

    public class LineSeries : CategoricalStrokedSeries
    {
    }

    /// <summary>A line whose area down to zero is filled.</summary>
    public class AreaSeries : CategoricalStrokedSeries
    {
        public static readonly DependencyProperty FillProperty = DependencyProperty.Register(
            "Fill", typeof(Brush), typeof(AreaSeries), new PropertyMetadata(null));

        public Brush Fill
        {
            get => (Brush)GetValue(FillProperty);
            set => SetValue(FillProperty, value);
        }

        internal override Brush SeriesBrush => Fill ?? Stroke;
    }

    /// <summary>Bars; DefaultVisualStyle's Background setter gives their fill.</summary>
    public class BarSeries : CategoricalSeries
    {
        public static readonly DependencyProperty DefaultVisualStyleProperty = DependencyProperty.Register(
            "DefaultVisualStyle", typeof(Style), typeof(BarSeries), new PropertyMetadata(null));

        public Style DefaultVisualStyle
        {
            get => (Style)GetValue(DefaultVisualStyleProperty);
            set => SetValue(DefaultVisualStyleProperty, value);
        }

        internal override Brush SeriesBrush
        {
            get
            {
                for (var style = DefaultVisualStyle; style != null; style = style.BasedOn)
                    foreach (var setter in style.Setters)
                        if (setter is Setter s && s.Property?.Name == "Background" && s.Value is Brush brush)
                            return brush;
                return null;
            }
        }
    }

    /// <summary>(x, y) points, drawn as dots of PointSize (none when PointSize is empty).</summary>
    public class ScatterPointSeries : CartesianSeries
    {
        public static readonly DependencyProperty XValueBindingProperty = DependencyProperty.Register(
            "XValueBinding", typeof(DataPointBinding), typeof(ScatterPointSeries), new PropertyMetadata(null, (d, e) => ((ChartSeries)d).ReadItems()));

        public static readonly DependencyProperty YValueBindingProperty = DependencyProperty.Register(
            "YValueBinding", typeof(DataPointBinding), typeof(ScatterPointSeries), new PropertyMetadata(null, (d, e) => ((ChartSeries)d).ReadItems()));

        public static readonly DependencyProperty PointSizeProperty = DependencyProperty.Register(
            "PointSize", typeof(Size), typeof(ScatterPointSeries), new PropertyMetadata(new Size(6, 6)));

        public ScatterPointSeries()
        {
            DataPoints.Changed += OnPointsChanged;
        }

        public DataPointCollection<ScatterDataPoint> DataPoints { get; } = new DataPointCollection<ScatterDataPoint>();

        public DataPointBinding XValueBinding
        {
            get => (DataPointBinding)GetValue(XValueBindingProperty);
            set => SetValue(XValueBindingProperty, value);
        }

        public DataPointBinding YValueBinding
        {
            get => (DataPointBinding)GetValue(YValueBindingProperty);
            set => SetValue(YValueBindingProperty, value);
        }

        public Size PointSize
        {
            get => (Size)GetValue(PointSizeProperty);
            set => SetValue(PointSizeProperty, value);
        }

        internal override IEnumerable<DataPoint> Points => DataPoints;

        internal override Brush SeriesBrush => null;

        internal override void ReadItems()
        {
            if (ItemsSource == null) return;
            DataPoints.Clear();
            foreach (var item in ItemsSource)
                DataPoints.Add(new ScatterDataPoint
                {
                    DataItem = item,
                    XValue = XValueBinding == null ? double.NaN : ToDouble(XValueBinding.GetValue(item)),
                    YValue = YValueBinding == null ? double.NaN : ToDouble(YValueBinding.GetValue(item)),
                });
        }
    }

    /// <summary>(x, y) points joined by a line, in the order of the points.</summary>
    public class ScatterLineSeries : ScatterPointSeries
    {
        public static readonly DependencyProperty StrokeProperty = DependencyProperty.Register(
            "Stroke", typeof(Brush), typeof(ScatterLineSeries), new PropertyMetadata(null));

        public static readonly DependencyProperty StrokeThicknessProperty = DependencyProperty.Register(
            "StrokeThickness", typeof(double), typeof(ScatterLineSeries), new PropertyMetadata(2.0));

        public ScatterLineSeries()
        {
            PointSize = Size.Empty;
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

        internal override Brush SeriesBrush => Stroke;
    }

    /// <summary>Open/high/low/close points per category, read from the items through four bindings.</summary>
    public abstract class OhlcSeriesBase : CartesianSeries
    {
        public static readonly DependencyProperty CategoryBindingProperty = DependencyProperty.Register(
            "CategoryBinding", typeof(DataPointBinding), typeof(OhlcSeriesBase), new PropertyMetadata(null, (d, e) => ((ChartSeries)d).ReadItems()));

        public static readonly DependencyProperty OpenBindingProperty = DependencyProperty.Register(
            "OpenBinding", typeof(DataPointBinding), typeof(OhlcSeriesBase), new PropertyMetadata(null, (d, e) => ((ChartSeries)d).ReadItems()));

        public static readonly DependencyProperty HighBindingProperty = DependencyProperty.Register(
            "HighBinding", typeof(DataPointBinding), typeof(OhlcSeriesBase), new PropertyMetadata(null, (d, e) => ((ChartSeries)d).ReadItems()));

        public static readonly DependencyProperty LowBindingProperty = DependencyProperty.Register(
            "LowBinding", typeof(DataPointBinding), typeof(OhlcSeriesBase), new PropertyMetadata(null, (d, e) => ((ChartSeries)d).ReadItems()));

        public static readonly DependencyProperty CloseBindingProperty = DependencyProperty.Register(
            "CloseBinding", typeof(DataPointBinding), typeof(OhlcSeriesBase), new PropertyMetadata(null, (d, e) => ((ChartSeries)d).ReadItems()));

        protected OhlcSeriesBase()
        {
            DataPoints.Changed += OnPointsChanged;
        }

        public DataPointCollection<OhlcDataPoint> DataPoints { get; } = new DataPointCollection<OhlcDataPoint>();

        public DataPointBinding CategoryBinding
        {
            get => (DataPointBinding)GetValue(CategoryBindingProperty);
            set => SetValue(CategoryBindingProperty, value);
        }

        public DataPointBinding OpenBinding
        {
            get => (DataPointBinding)GetValue(OpenBindingProperty);
            set => SetValue(OpenBindingProperty, value);
        }

        public DataPointBinding HighBinding
        {
            get => (DataPointBinding)GetValue(HighBindingProperty);
            set => SetValue(HighBindingProperty, value);
        }

        public DataPointBinding LowBinding
        {
            get => (DataPointBinding)GetValue(LowBindingProperty);
            set => SetValue(LowBindingProperty, value);
        }

        public DataPointBinding CloseBinding
        {
            get => (DataPointBinding)GetValue(CloseBindingProperty);
            set => SetValue(CloseBindingProperty, value);
        }

        internal override IEnumerable<DataPoint> Points => DataPoints;

        internal override Brush SeriesBrush => null;

        internal override void ReadItems()
        {
            if (ItemsSource == null) return;
            DataPoints.Clear();
            foreach (var item in ItemsSource)
                DataPoints.Add(new OhlcDataPoint
                {
                    DataItem = item,
                    Category = CategoryBinding?.GetValue(item),
                    Open = OpenBinding == null ? double.NaN : ToDouble(OpenBinding.GetValue(item)),
                    High = HighBinding == null ? double.NaN : ToDouble(HighBinding.GetValue(item)),
                    Low = LowBinding == null ? double.NaN : ToDouble(LowBinding.GetValue(item)),
                    Close = CloseBinding == null ? double.NaN : ToDouble(CloseBinding.GetValue(item)),
                });
        }
    }

    /// <summary>OHLC points drawn as a box from open to close with a whisker from low to high.</summary>
    public class CandlestickSeries : OhlcSeriesBase
    {
    }
}
