/*
 * Pairs the values of two chosen columns at each timestep into scatter points, then narrows them
 * with optional month and value-range filters. UpdatePoints rebuilds Points when the X or Y column
 * changes and then calls FilterPoints. Every filter setter also calls FilterPoints, so
 * FilteredPoints follows the current settings. Each point keeps its timestep index, which the
 * filters use to find its calendar date and to read a third column. PlotTitle is built from the
 * same filter state, so each setter that changes it also raises PlotTitle.
 */
using BelviNia.Model.Results;
using JalleTro;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace RalbeTro.Controls.Results.ScatterPlot
{
    public class ScatterPlotViewModel : ViewModelBase
    {
        /// <summary>
        /// Step is the timestep index shared by all columns, so a point can be traced back to its
        /// time and to any other column's value.
        /// </summary>
        public class Point
        {
            public int Step { get; set; }
            public decimal X { get; set; }
            public decimal Y { get; set; }
        }

        private readonly TimeSeriesData _data;
        private readonly List<string> _dataColumnsKeys;

        private string _xDataColumnKey;
        private string _yDataColumnKey;
        private IList<Point> _points;

        /// <summary>
        /// _filteredPoints holds the subset of _points that passes the active filters, and it is
        /// replaced as a whole on every refilter.
        /// </summary>
        private IList<Point> _filteredPoints;
        private bool _filterByMonth;
        private readonly IList<string> _filterMonths;
        private int _filterMonth;
        private bool _filterByDataColumn;
        private string _filterDataColumnKey;
        private bool _filterByDataColumnMin;
        private decimal _filterDataColumnMin;
        private bool _filterByDataColumnMax;
        private decimal _filterDataColumnMax;

        public ScatterPlotViewModel(TimeSeriesData data)
        {
            _data = data;
            _dataColumnsKeys = _data.Columns.Keys.ToList();
            // The data needs at least one column; X, Y and the filter column all start on the
            // first key.
            _xDataColumnKey = _dataColumnsKeys[0];
            _yDataColumnKey = _dataColumnsKeys[0];

            // initiaize filter options
            _filterByMonth = false;
            // Month names come from the current culture. FilterMonth is a zero-based index into
            // this list, so 0 is January.
            _filterMonths = Enumerable.Range(1, 12).Select(i => CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(i)).ToList();
            _filterMonth = 0;
            _filterByDataColumn = false;
            _filterDataColumnKey = _dataColumnsKeys[0];
            // The range bounds start enabled at 0 to 1000, but they have no effect until
            // FilterByDataColumn is turned on.
            _filterByDataColumnMin = true;
            _filterDataColumnMin = 0.0m;
            _filterByDataColumnMax = true;
            _filterDataColumnMax = 1000.0m;

            UpdatePoints();
        }

        public IList<string> DataColumnsKeys => _dataColumnsKeys;

        public string XDataColumnKey
        {
            get { return _xDataColumnKey; }
            set
            {
                if(_xDataColumnKey == value)
                {
                    return;
                }
                _xDataColumnKey = value;
                RaisePropertyChanged(nameof(XDataColumnKey));
                RaisePropertyChanged(nameof(PlotTitle));
                RaisePropertyChanged(nameof(XAxisTitle));

                // Points must be rebuilt because every X value comes from the newly chosen column.
                UpdatePoints();
            }
        }


        public string YDataColumnKey
        {
            get { return _yDataColumnKey; }
            set
            {
                if (_yDataColumnKey == value)
                {
                    return;
                }
                _yDataColumnKey = value;
                RaisePropertyChanged(nameof(YDataColumnKey));
                RaisePropertyChanged(nameof(PlotTitle));
                RaisePropertyChanged(nameof(YAxisTitle));

                UpdatePoints();
            }
        }

        /// <summary>
        /// Appends the month and the range to the title only when those filters are active, in the
        /// forms "min units - max units", "&gt; min units" or "&lt; max units". If
        /// FilterByDataColumn is on but both bounds are off, the title ignores the column, just as
        /// the filter does.
        /// </summary>
        public string PlotTitle
        {
            get
            {
                var title = $"{YDataColumnKey} vs. {XDataColumnKey}";
                if (FilterByMonth)
                {
                    title += $", {FilterMonths[FilterMonth]}";
                }
                if (FilterByDataColumn)
                {
                    if (FilterByDataColumnMin || FilterByDataColumnMax)
                    {
                        title += $", {FilterDataColumnKey} ";
                        var filterDataColumnUnits = _data.Columns[FilterDataColumnKey].Units;
                        if (FilterByDataColumnMin && FilterByDataColumnMax)
                        {
                            title += $"{FilterDataColumnMin:G0} {filterDataColumnUnits} - {FilterDataColumnMax:G0} {filterDataColumnUnits}";
                        }
                        else if (FilterByDataColumnMin)
                        {
                            title += $"> {FilterDataColumnMin:G0} {filterDataColumnUnits}";
                        }
                        else if (FilterByDataColumnMax)
                        {
                            title += $"< {FilterDataColumnMax:G0} {filterDataColumnUnits}";
                        }
                    }
                }
                return title;
            }
        }
        public string XAxisTitle => $"{XDataColumnKey} ({_data.Columns[XDataColumnKey].Units})";
        public string YAxisTitle => $"{YDataColumnKey} ({_data.Columns[YDataColumnKey].Units})";

        public IList<Point> Points
        {
            get { return _points; }
            private set
            {
                // The check compares references, and UpdatePoints always builds a new list, so
                // each rebuild raises the notification.
                if( _points == value)
                {
                    return;
                }
                _points = value;
                RaisePropertyChanged("Points");
            }
        }

        public IList<Point> FilteredPoints
        {
            get { return _filteredPoints; }
            private set
            {
                if(_filteredPoints == value)
                {
                    return;
                }
                _filteredPoints = value;
                RaisePropertyChanged("FilteredPoints");
            }
        }

        public bool FilterByMonth
        {
            get { return _filterByMonth; }
            set
            {
                if(_filterByMonth ==  value)
                {
                    return;
                }
                _filterByMonth = value;
                RaisePropertyChanged(nameof(FilterByMonth));
                RaisePropertyChanged(nameof(PlotTitle));
                // Filter setters rerun FilterPoints on the existing Points rather than rebuilding
                // them from the columns.
                FilterPoints();
            }
        }

        public IList<string> FilterMonths => _filterMonths;
        public int FilterMonth
        {
            get { return _filterMonth; }
            set
            {
                if(_filterMonth == value)
                {
                    return;
                }
                _filterMonth = value;
                RaisePropertyChanged(nameof(FilterMonth));
                RaisePropertyChanged(nameof(PlotTitle));
                FilterPoints();
            }
        }

        public bool FilterByDataColumn
        {
            get { return _filterByDataColumn; }
            set
            {
                if(_filterByDataColumn == value)
                {
                    return;
                }
                _filterByDataColumn = value;
                RaisePropertyChanged(nameof(FilterByDataColumn));
                RaisePropertyChanged(nameof(PlotTitle));
                FilterPoints();
            }
        }

        public string FilterDataColumnKey
        {
            get { return _filterDataColumnKey; }
            set
            {
                if(_filterDataColumnKey == value)
                {
                    return;
                }
                _filterDataColumnKey = value;
                RaisePropertyChanged(nameof(FilterDataColumnKey));
                RaisePropertyChanged(nameof(PlotTitle));
                FilterPoints();
            }
        }

        public bool FilterByDataColumnMin
        {
            get { return _filterByDataColumnMin; }
            set
            {
                if(_filterByDataColumnMin == value)
                {
                    return;
                }
                _filterByDataColumnMin = value;
                RaisePropertyChanged(nameof(FilterByDataColumnMin));
                RaisePropertyChanged(nameof(PlotTitle));
                FilterPoints();
            }
        }

        public decimal FilterDataColumnMin
        {
            get { return _filterDataColumnMin; }
            set
            {
                if(_filterDataColumnMin == value)
                {
                    return;
                }
                _filterDataColumnMin = value;
                RaisePropertyChanged(nameof(FilterDataColumnMin));
                RaisePropertyChanged(nameof(PlotTitle));
                FilterPoints();
            }
        }

        public bool FilterByDataColumnMax
        {
            get { return _filterByDataColumnMax; }
            set
            {
                if(_filterByDataColumnMax == value)
                {
                    return;
                }
                _filterByDataColumnMax = value;
                RaisePropertyChanged(nameof(FilterByDataColumnMax));
                RaisePropertyChanged(nameof(PlotTitle));
                FilterPoints();
            }
        }

        public decimal FilterDataColumnMax
        {
            get { return _filterDataColumnMax; }
            set
            {
                if(_filterDataColumnMax == value)
                {
                    return;
                }
                _filterDataColumnMax = value;
                RaisePropertyChanged(nameof(FilterDataColumnMax));
                RaisePropertyChanged(nameof(PlotTitle));
                FilterPoints();
            }
        }

        /// <summary>
        /// Builds one point per timestep from 0 to NumberOfTimesteps - 1, so both columns need at
        /// least that many values.
        /// </summary>
        private void UpdatePoints()
        {
            var xColumn = _data.Columns[XDataColumnKey];
            var yColumn = _data.Columns[YDataColumnKey];
            Points = Enumerable.Range(0, _data.NumberOfTimesteps).Select(i => new Point()
            {
                Step = i,
                X = xColumn.Values[i],
                Y = yColumn.Values[i]
            }).ToList();

            // Refilters so that FilteredPoints matches the new Points.
            FilterPoints();
        }

        /// <summary>
        /// Starts from all points and chains each active filter as a lazy Where. The final ToList
        /// evaluates them once against the current filter values.
        /// </summary>
        private void FilterPoints()
        {
            IEnumerable<Point> filteredPoints = Points;
            if (FilterByMonth)
            {
                // Month bounds are timestep indexes derived from the seconds elapsed since 1
                // January of the data's year, so leap years are counted. For example, with hourly
                // steps, FilterMonth 1 in a non-leap year covers steps 744 up to but not including
                // 1416.
                var yearStart = new DateTime(_data.Year, 1, 1);
                // The bounds stay doubles, so a month boundary that falls inside a step is
                // compared without rounding.
                var monthStart = (yearStart.AddMonths(FilterMonth) - yearStart).TotalSeconds / _data.SecondsPerTimestep;
                var monthEnd = (yearStart.AddMonths(FilterMonth + 1) - yearStart).TotalSeconds / _data.SecondsPerTimestep;
                filteredPoints = filteredPoints.Where(x => monthStart <= x.Step && x.Step < monthEnd);
            }

            if (FilterByDataColumn)
            {
                // The filter column is read at each point's Step, so it can differ from both the X
                // and the Y column.
                var filterColumn = _data.Columns[FilterDataColumnKey];
                // Both bounds are inclusive. If neither bound is enabled, no range filter is
                // applied.
                if (FilterByDataColumnMin && FilterByDataColumnMax)
                {
                    filteredPoints = filteredPoints.Where(x => FilterDataColumnMin <= filterColumn.Values[x.Step] && filterColumn.Values[x.Step] <= FilterDataColumnMax);
                }
                else if (FilterByDataColumnMin)
                {
                    filteredPoints = filteredPoints.Where(x => FilterDataColumnMin <= filterColumn.Values[x.Step]);
                }
                else if (FilterByDataColumnMax)
                {
                    filteredPoints = filteredPoints.Where(x => filterColumn.Values[x.Step] <= FilterDataColumnMax);
                }
            }

            FilteredPoints = filteredPoints.ToList();
        }
    }
}
