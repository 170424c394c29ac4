using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using RalbeTro.Controls.ViewStates;
using JalleTro;

namespace RalbeTro.Controls.TimeSeries
{
    /// <summary>
    /// One of the two stacked hourly charts: the series it can show, the ones selected, the axes
    /// they are drawn on, and the plot's editable properties.
    /// </summary>
    public class HourlyPlotViewModel : ViewModelBase
    {
        public HourlyPlotViewModel(TimeSeriesPlot plot, IEnumerable<HourlyPlotSeriesViewModel> series)
        {
            Plot = plot;
            Series = series.ToList();
            SelectedSeries = new ObservableCollection<HourlyPlotSeriesViewModel>();
            Properties = new HourlyPlotProperties();
            EditPropertiesCommand = new RelayCommand(EditProperties, "HourlyPlotProperties");
            ClearCommand = new RelayCommand(Clear, "HourlyPlotClear");
        }

        public TimeSeriesPlot Plot { get; }

        /// <summary>The time-series view model the plot belongs to; its window owns the plot's dialogs.</summary>
        public TimeSeriesViewModel Parent { get; set; }

        /// <summary>Every series this plot can show.</summary>
        public List<HourlyPlotSeriesViewModel> Series { get; }

        /// <summary>The series drawn, in the order they were selected.</summary>
        public ObservableCollection<HourlyPlotSeriesViewModel> SelectedSeries { get; }

        public HourlyPlotProperties Properties { get; private set; }

        public bool HasData => SelectedSeries.Any();

        /// <summary>Units of the left axis: those of the first selected series.</summary>
        public string LeftUnits => SelectedSeries.FirstOrDefault()?.Units ?? "";

        /// <summary>Units of the right axis: those of the first selected series in other units.</summary>
        public string RightUnits => SelectedSeries.FirstOrDefault(s => s.Axis == HourlyPlotSeriesAxis.Right)?.Units ?? "";

        public bool HasRightAxis => SelectedSeries.Any(s => s.Axis == HourlyPlotSeriesAxis.Right);

        public string LeftAxisTitle => string.IsNullOrEmpty(Properties.Y1AxisLabel) ? LeftUnits : Properties.Y1AxisLabel;

        public string RightAxisTitle => string.IsNullOrEmpty(Properties.Y2AxisLabel) ? RightUnits : Properties.Y2AxisLabel;

        /// <summary>
        /// Format of the track-ball readout: placeholder {i} is the value of the i-th selected
        /// series, as the chart reports them in series order.
        /// </summary>
        public string Format => string.Join("\n", SelectedSeries.Select((s, i) => $"{s.Name}: {{{i}:N3}} {s.Units}"));

        public ICommand EditPropertiesCommand { get; }

        public ICommand ClearCommand { get; }

        public bool IsSelected(HourlyPlotSeriesViewModel series) => SelectedSeries.Contains(series);

        /// <summary>
        /// Adds or removes a series. A series in the units of the left axis (or the first one)
        /// goes on the left axis, any other on the right.
        /// </summary>
        public void Select(HourlyPlotSeriesViewModel series, bool selected)
        {
            if (series == null || selected == IsSelected(series)) return;
            if (selected)
            {
                series.Axis = !SelectedSeries.Any() || series.Units == LeftUnits ? HourlyPlotSeriesAxis.Left : HourlyPlotSeriesAxis.Right;
                SelectedSeries.Add(series);
            }
            else
            {
                SelectedSeries.Remove(series);
                if (SelectedSeries.Any())
                {
                    var left = SelectedSeries.First().Units;
                    foreach (var s in SelectedSeries)
                        s.Axis = s.Units == left ? HourlyPlotSeriesAxis.Left : HourlyPlotSeriesAxis.Right;
                }
            }
            RaiseSelectionChanged();
        }

        public void Clear()
        {
            foreach (var s in SelectedSeries.ToList())
                Select(s, false);
        }

        /// <summary>Shows the series of another year (index into the years) on this plot.</summary>
        public void SetYear(int yearIndex)
        {
            foreach (var s in Series) s.YearIndex = yearIndex;
            Refresh();
        }

        /// <summary>Shows the compared run's series instead of the main run's, where present.</summary>
        public void SetShowCompare(bool showCompare)
        {
            foreach (var s in Series) s.ShowCompare = showCompare;
            Refresh();
        }

        /// <summary>
        /// Puts the selected series back in the same order, so that charts made from the
        /// collection draw their new data.
        /// </summary>
        private void Refresh()
        {
            var selected = SelectedSeries.ToList();
            if (selected.Count == 0) return;
            SelectedSeries.Clear();
            selected.ForEach(SelectedSeries.Add);
        }

        public HourlyPlotViewState GetViewState()
        {
            return new HourlyPlotViewState
            {
                SeriesColors = Series.ToDictionary(s => s.Id, s => s.Color),
                SeriesSelected = Series.ToDictionary(s => s.Id, IsSelected)
            };
        }

        /// <summary>Ids the plot does not have are skipped; series the state does not name keep their colour and selection.</summary>
        public void SetViewState(HourlyPlotViewState state)
        {
            if (state == null) return;
            foreach (var s in Series)
            {
                if (state.SeriesColors != null && state.SeriesColors.TryGetValue(s.Id, out var color))
                    s.Color = color;
                if (state.SeriesSelected != null && state.SeriesSelected.TryGetValue(s.Id, out var selected))
                    Select(s, selected);
            }
        }

        private void EditProperties()
        {
            var edited = (HourlyPlotProperties)Properties.Clone();
            var window = new HourlyPlotPropertiesWindow
            {
                DataContext = edited,
                Owner = Parent?.OwnerWindow() ?? Application.Current?.MainWindow
            };
            if (window.ShowDialog() != true) return;
            Properties = edited;
            RaisePropertyChanged(nameof(Properties));
            RaisePropertyChanged(nameof(LeftAxisTitle));
            RaisePropertyChanged(nameof(RightAxisTitle));
        }

        private void RaiseSelectionChanged()
        {
            RaisePropertyChanged(nameof(HasData));
            RaisePropertyChanged(nameof(Format));
            RaisePropertyChanged(nameof(LeftUnits));
            RaisePropertyChanged(nameof(RightUnits));
            RaisePropertyChanged(nameof(HasRightAxis));
            RaisePropertyChanged(nameof(LeftAxisTitle));
            RaisePropertyChanged(nameof(RightAxisTitle));
        }
    }
}
