// Stands in for Telerik UI for WPF (commercial, not served here): chart axes of namespace
// Telerik.Windows.Controls.ChartView. An axis learns its range from the values plotted on it, maps a
// value to a share of its length, and gives the ticks and labels its chart draws.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using Telerik.Charting;

namespace Telerik.Windows.Controls.ChartView
{
    public abstract class Axis : ChartElementPresenter
    {
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
            "Title", typeof(object), typeof(Axis), new PropertyMetadata(null));

        public static readonly DependencyProperty LabelIntervalProperty = DependencyProperty.Register(
            "LabelInterval", typeof(int), typeof(Axis), new PropertyMetadata(1));

        public static readonly DependencyProperty LabelFitModeProperty = DependencyProperty.Register(
            "LabelFitMode", typeof(AxisLabelFitMode), typeof(Axis), new PropertyMetadata(AxisLabelFitMode.None));

        public static readonly DependencyProperty LabelFormatProperty = DependencyProperty.Register(
            "LabelFormat", typeof(string), typeof(Axis), new PropertyMetadata(null));

        public object Title
        {
            get => GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        /// <summary>Every LabelInterval-th label is shown.</summary>
        public int LabelInterval
        {
            get => (int)GetValue(LabelIntervalProperty);
            set => SetValue(LabelIntervalProperty, value);
        }

        public AxisLabelFitMode LabelFitMode
        {
            get => (AxisLabelFitMode)GetValue(LabelFitModeProperty);
            set => SetValue(LabelFitModeProperty, value);
        }

        /// <summary>Format of the labels: ".NET format" (e.g. "N0") or a composite one (e.g. "{0:N0} kW").</summary>
        public string LabelFormat
        {
            get => (string)GetValue(LabelFormatProperty);
            set => SetValue(LabelFormatProperty, value);
        }

        internal abstract void ResetRange();

        internal abstract void Include(object value);

        internal abstract void CompleteRange();

        /// <summary>Where a value lies along the axis, 0 at the start and 1 at the end; NaN when it can't be placed.</summary>
        internal abstract double Normalize(object value);

        /// <summary>Share of the axis length one category (or the closest two values) takes; for bar widths.</summary>
        internal virtual double BandShare => 0;

        internal abstract IEnumerable<KeyValuePair<double, string>> Ticks();

        internal string FormatLabel(object value)
        {
            var format = LabelFormat;
            if (string.IsNullOrEmpty(format)) return Convert.ToString(value, CultureInfo.CurrentCulture);
            if (format.Contains("{0")) return string.Format(CultureInfo.CurrentCulture, format, value);
            return value is IFormattable f ? f.ToString(format, CultureInfo.CurrentCulture) : Convert.ToString(value, CultureInfo.CurrentCulture);
        }

        internal IEnumerable<KeyValuePair<double, string>> EveryLabelInterval(IEnumerable<KeyValuePair<double, string>> ticks)
        {
            var interval = Math.Max(1, LabelInterval);
            return ticks.Select((t, i) => i % interval == 0 ? t : new KeyValuePair<double, string>(t.Key, null));
        }

        /// <summary>A round step that cuts the span into about `count` parts (1, 2 or 5 times a power of ten).</summary>
        internal static double NiceStep(double span, int count)
        {
            if (!(span > 0) || double.IsInfinity(span)) return 1;
            var raw = span / count;
            var magnitude = Math.Pow(10, Math.Floor(Math.Log10(raw)));
            var residual = raw / magnitude;
            var nice = residual <= 1 ? 1 : residual <= 2 ? 2 : residual <= 5 ? 5 : 10;
            return nice * magnitude;
        }
    }

    /// <summary>An axis of a cartesian chart; a vertical one stands at the left or right of the plot.</summary>
    public abstract class CartesianAxis : Axis
    {
        public static readonly DependencyProperty HorizontalLocationProperty = DependencyProperty.Register(
            "HorizontalLocation", typeof(AxisHorizontalLocation), typeof(CartesianAxis), new PropertyMetadata(AxisHorizontalLocation.Left));

        public AxisHorizontalLocation HorizontalLocation
        {
            get => (AxisHorizontalLocation)GetValue(HorizontalLocationProperty);
            set => SetValue(HorizontalLocationProperty, value);
        }
    }

    /// <summary>A numeric axis; Minimum and Maximum left infinite are taken from the data, rounded out to a step.</summary>
    public abstract class NumericalAxis : CartesianAxis
    {
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
            "Minimum", typeof(double), typeof(NumericalAxis), new PropertyMetadata(double.NegativeInfinity));

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
            "Maximum", typeof(double), typeof(NumericalAxis), new PropertyMetadata(double.PositiveInfinity));

        private double _dataMin, _dataMax;
        internal double ActualMinimum, ActualMaximum, ActualStep;

        public double Minimum
        {
            get => (double)GetValue(MinimumProperty);
            set => SetValue(MinimumProperty, value);
        }

        public double Maximum
        {
            get => (double)GetValue(MaximumProperty);
            set => SetValue(MaximumProperty, value);
        }

        internal virtual double RequestedStep => 0;

        internal override void ResetRange()
        {
            _dataMin = double.PositiveInfinity;
            _dataMax = double.NegativeInfinity;
        }

        internal override void Include(object value)
        {
            var v = ChartSeries.ToDouble(value);
            if (double.IsNaN(v) || double.IsInfinity(v)) return;
            _dataMin = Math.Min(_dataMin, v);
            _dataMax = Math.Max(_dataMax, v);
        }

        internal override void CompleteRange()
        {
            double min = _dataMin, max = _dataMax;
            if (min > max) { min = 0; max = 1; }
            var fixedMin = !double.IsInfinity(Minimum) && !double.IsNaN(Minimum);
            var fixedMax = !double.IsInfinity(Maximum) && !double.IsNaN(Maximum);
            if (fixedMin) min = Minimum;
            if (fixedMax) max = Maximum;
            if (max <= min)
            {
                if (!fixedMax) max = min + (min == 0 ? 1 : Math.Abs(min) * 0.1);
                else if (!fixedMin) min = max - (max == 0 ? 1 : Math.Abs(max) * 0.1);
                else max = min + 1;
            }
            ActualStep = RequestedStep > 0 ? RequestedStep : NiceStep(max - min, 8);
            if (!fixedMin) min = Math.Floor(min / ActualStep) * ActualStep;
            if (!fixedMax) max = Math.Ceiling(max / ActualStep) * ActualStep;
            ActualMinimum = min;
            ActualMaximum = max;
        }

        internal override double Normalize(object value)
        {
            var v = ChartSeries.ToDouble(value);
            return (v - ActualMinimum) / (ActualMaximum - ActualMinimum);
        }

        internal override double BandShare => 0;

        internal override IEnumerable<KeyValuePair<double, string>> Ticks()
        {
            var ticks = new List<KeyValuePair<double, string>>();
            var first = Math.Ceiling(ActualMinimum / ActualStep - 1e-9) * ActualStep;
            for (var v = first; v <= ActualMaximum + ActualStep * 1e-9 && ticks.Count < 1000; v += ActualStep)
            {
                var rounded = Math.Abs(v) < ActualStep * 1e-9 ? 0 : v;
                ticks.Add(new KeyValuePair<double, string>(Normalize(rounded), FormatLabel(rounded)));
            }
            return EveryLabelInterval(ticks);
        }
    }

    public class LinearAxis : NumericalAxis
    {
        public static readonly DependencyProperty MajorStepProperty = DependencyProperty.Register(
            "MajorStep", typeof(double), typeof(LinearAxis), new PropertyMetadata(0.0));

        /// <summary>Distance between ticks; 0 picks a round step.</summary>
        public double MajorStep
        {
            get => (double)GetValue(MajorStepProperty);
            set => SetValue(MajorStepProperty, value);
        }

        internal override double RequestedStep => MajorStep;
    }

    /// <summary>An axis of categories, in the order they first appear in the series.</summary>
    public class CategoricalAxis : CartesianAxis
    {
        private readonly List<object> _categories = new List<object>();

        internal override void ResetRange() => _categories.Clear();

        internal override void Include(object value)
        {
            if (!_categories.Contains(value)) _categories.Add(value);
        }

        internal override void CompleteRange() { }

        internal override double Normalize(object value)
        {
            var index = _categories.IndexOf(value);
            return index < 0 ? double.NaN : (index + 0.5) / _categories.Count;
        }

        internal override double BandShare => _categories.Count == 0 ? 1 : 1.0 / _categories.Count;

        internal override IEnumerable<KeyValuePair<double, string>> Ticks() =>
            EveryLabelInterval(_categories.Select(c => new KeyValuePair<double, string>(Normalize(c), FormatLabel(c))).ToList());
    }

    /// <summary>A range of values.</summary>
    public struct ValueRange<T> where T : IComparable<T>
    {
        public ValueRange(T minimum, T maximum)
        {
            Minimum = minimum;
            Maximum = maximum;
        }

        public T Minimum { get; set; }

        public T Maximum { get; set; }
    }

    /// <summary>A continuous time axis; Minimum/Maximum left at DateTime.MinValue/MaxValue are taken from the data.</summary>
    public class DateTimeContinuousAxis : CartesianAxis
    {
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
            "Minimum", typeof(DateTime), typeof(DateTimeContinuousAxis), new PropertyMetadata(DateTime.MinValue));

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
            "Maximum", typeof(DateTime), typeof(DateTimeContinuousAxis), new PropertyMetadata(DateTime.MaxValue));

        public static readonly DependencyProperty MajorStepProperty = DependencyProperty.Register(
            "MajorStep", typeof(double), typeof(DateTimeContinuousAxis), new PropertyMetadata(0.0));

        public static readonly DependencyProperty MajorStepUnitProperty = DependencyProperty.Register(
            "MajorStepUnit", typeof(TimeInterval), typeof(DateTimeContinuousAxis), new PropertyMetadata(TimeInterval.Hour));

        private long _dataMin, _dataMax, _closest;
        private readonly SortedSet<long> _seen = new SortedSet<long>();
        private double _stepTicks;

        public DateTime Minimum
        {
            get => (DateTime)GetValue(MinimumProperty);
            set => SetValue(MinimumProperty, value);
        }

        public DateTime Maximum
        {
            get => (DateTime)GetValue(MaximumProperty);
            set => SetValue(MaximumProperty, value);
        }

        /// <summary>Distance between ticks in MajorStepUnit; 0 picks a round number of hours.</summary>
        public double MajorStep
        {
            get => (double)GetValue(MajorStepProperty);
            set => SetValue(MajorStepProperty, value);
        }

        public TimeInterval MajorStepUnit
        {
            get => (TimeInterval)GetValue(MajorStepUnitProperty);
            set => SetValue(MajorStepUnitProperty, value);
        }

        /// <summary>The range the axis shows, as found when its chart was last laid out.</summary>
        public ValueRange<DateTime> ActualVisibleRange { get; private set; }

        internal override void ResetRange()
        {
            _dataMin = long.MaxValue;
            _dataMax = long.MinValue;
            _seen.Clear();
        }

        internal override void Include(object value)
        {
            if (!(value is DateTime time)) return;
            _dataMin = Math.Min(_dataMin, time.Ticks);
            _dataMax = Math.Max(_dataMax, time.Ticks);
            if (_seen.Count < 10000) _seen.Add(time.Ticks);
        }

        internal override void CompleteRange()
        {
            long min = _dataMin, max = _dataMax;
            if (min > max) { min = DateTime.Today.Ticks; max = min + TimeSpan.TicksPerDay; }
            if (Minimum != DateTime.MinValue) min = Minimum.Ticks;
            if (Maximum != DateTime.MaxValue) max = Maximum.Ticks;
            if (max <= min) max = min + TimeSpan.TicksPerHour;
            ActualVisibleRange = new ValueRange<DateTime>(new DateTime(min), new DateTime(max));
            // The step is always counted in hours here, because MajorStepUnit is never read,
            // unlike Telerik, where MajorStep is counted in MajorStepUnit (days, months and so
            // on).
            var unit = TimeSpan.TicksPerHour;
            _stepTicks = MajorStep > 0 ? MajorStep * unit : NiceStep((max - min) / (double)unit, 8) * unit;
            _closest = 0;
            long previous = -1;
            foreach (var t in _seen)
            {
                if (previous >= 0 && (_closest == 0 || t - previous < _closest)) _closest = t - previous;
                previous = t;
            }
        }

        internal override double Normalize(object value)
        {
            if (!(value is DateTime time)) return double.NaN;
            var range = ActualVisibleRange;
            return (time.Ticks - range.Minimum.Ticks) / (double)(range.Maximum.Ticks - range.Minimum.Ticks);
        }

        internal override double BandShare
        {
            get
            {
                var span = (double)(ActualVisibleRange.Maximum.Ticks - ActualVisibleRange.Minimum.Ticks);
                return _closest > 0 && span > 0 ? _closest / span : 0.05;
            }
        }

        internal override IEnumerable<KeyValuePair<double, string>> Ticks()
        {
            var ticks = new List<KeyValuePair<double, string>>();
            var min = ActualVisibleRange.Minimum.Ticks;
            var max = ActualVisibleRange.Maximum.Ticks;
            for (double t = min; t <= max && ticks.Count < 1000; t += _stepTicks)
            {
                var time = new DateTime((long)t);
                ticks.Add(new KeyValuePair<double, string>(Normalize(time), string.IsNullOrEmpty(LabelFormat) ? time.ToString("g", CultureInfo.CurrentCulture) : FormatLabel(time)));
            }
            return EveryLabelInterval(ticks);
        }
    }
}
