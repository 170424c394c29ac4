// Stands in for Telerik UI for WPF (commercial, not served here): the chart data points and enums of
// namespace Telerik.Charting that the charts of this stand-in plot.
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Telerik.Charting
{
    /// <summary>One plotted point; DataItem is the source object it was made from (null when added in code).</summary>
    public abstract class DataPoint : INotifyPropertyChanged
    {
        private object _dataItem;

        public event PropertyChangedEventHandler PropertyChanged;

        public object DataItem
        {
            get => _dataItem;
            set => Set(ref _dataItem, value);
        }

        protected void Set<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }

    public class CategoricalDataPoint : DataPoint
    {
        private object _category;
        private double _value;

        public object Category
        {
            get => _category;
            set => Set(ref _category, value);
        }

        public double Value
        {
            get => _value;
            set => Set(ref _value, value);
        }
    }

    public class ScatterDataPoint : DataPoint
    {
        private double _xValue;
        private double _yValue;

        public double XValue
        {
            get => _xValue;
            set => Set(ref _xValue, value);
        }

        public double YValue
        {
            get => _yValue;
            set => Set(ref _yValue, value);
        }
    }

    /// <summary>An open/high/low/close point at a category.</summary>
    public class OhlcDataPoint : DataPoint
    {
        private object _category;
        private double _open, _high, _low, _close;

        public object Category
        {
            get => _category;
            set => Set(ref _category, value);
        }

        public double Open
        {
            get => _open;
            set => Set(ref _open, value);
        }

        public double High
        {
            get => _high;
            set => Set(ref _high, value);
        }

        public double Low
        {
            get => _low;
            set => Set(ref _low, value);
        }

        public double Close
        {
            get => _close;
            set => Set(ref _close, value);
        }
    }

    public enum AxisHorizontalLocation
    {
        Left,
        Right,
    }

    public enum AxisLabelFitMode
    {
        None,
        Rotate,
    }

    public enum TimeInterval
    {
        Hour,
    }

    public enum ChartSeriesCombineMode
    {
        None,
        Stack,
    }
}
