using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using BelviNia.Model.Results;
using BelviNia.Model.TimeSeries;
using JalleTro;

namespace RalbeTro.Controls.TimeSeries
{
    /// <summary>
    /// One series drawn on an hourly plot: the series of every year (and, in resilience mode, of
    /// the compared run), of which the one of the selected year and run is shown.
    /// </summary>
    public class HourlyPlotSeriesViewModel : ViewModelBase
    {
        private readonly IReadOnlyList<ITimeSeries> _data;
        private readonly IReadOnlyList<ITimeSeries> _compareData;
        private Color _color;
        private int _yearIndex;
        private bool _showCompare;
        private HourlyPlotSeriesAxis _axis;

        public HourlyPlotSeriesViewModel(string id, IReadOnlyList<ITimeSeries> data, IReadOnlyList<ITimeSeries> compareData, Color color)
        {
            Id = id;
            _data = data;
            _compareData = compareData;
            _color = color;
            var first = data.FirstOrDefault(x => x != null);
            Name = string.IsNullOrEmpty(first?.Name) ? id : first.Name;
            Units = first?.Units ?? "";
        }

        /// <summary>The key of the series in the dictionary the plot was made from.</summary>
        public string Id { get; }

        public string Name { get; }

        public string Units { get; }

        public Color Color
        {
            get => _color;
            set
            {
                if (Set(ref _color, value))
                    RaisePropertyChanged(nameof(Brush));
            }
        }

        public Brush Brush => new SolidColorBrush(Color);

        /// <summary>The axis the series is drawn against; series in other units go to the right.</summary>
        public HourlyPlotSeriesAxis Axis
        {
            get => _axis;
            set => Set(ref _axis, value);
        }

        /// <summary>Index into the years of the series; a year the series lacks gives its last year.</summary>
        public int YearIndex
        {
            get => _yearIndex;
            set
            {
                if (Set(ref _yearIndex, value))
                    RaiseDataChanged();
            }
        }

        /// <summary>True to show the compared run (the outage run in resilience mode) instead of the main run.</summary>
        public bool ShowCompare
        {
            get => _showCompare;
            set
            {
                if (Set(ref _showCompare, value))
                    RaiseDataChanged();
            }
        }

        public bool HasCompare => _compareData != null && _compareData.Count > 0;

        /// <summary>The main run's series of the selected year.</summary>
        public ITimeSeries Data => Pick(_data);

        /// <summary>The series shown: the compared run's when it is chosen and present, else the main run's.</summary>
        public ITimeSeries SelectedData => ShowCompare && HasCompare ? Pick(_compareData) ?? Data : Data;

        /// <summary>The points the chart draws.</summary>
        public List<TimeStepData> TimeSteps => SelectedData?.TimeSteps ?? new List<TimeStepData>();

        /// <summary>The series of every year of the main run.</summary>
        public IReadOnlyList<ITimeSeries> AllYears => _data;

        private ITimeSeries Pick(IReadOnlyList<ITimeSeries> list)
        {
            if (list == null || list.Count == 0) return null;
            return list[System.Math.Max(0, System.Math.Min(YearIndex, list.Count - 1))];
        }

        private void RaiseDataChanged()
        {
            RaisePropertyChanged(nameof(Data));
            RaisePropertyChanged(nameof(SelectedData));
            RaisePropertyChanged(nameof(TimeSteps));
        }

        public override string ToString() => Name;
    }
}
