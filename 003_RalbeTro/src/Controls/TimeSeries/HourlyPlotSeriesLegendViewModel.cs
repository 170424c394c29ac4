/*
 * Pairs the top-plot and bottom-plot copies of one series into a single legend entry. Identity,
 * name, units and colour are read from the top copy, while setting the colour writes both copies.
 * The on-plot flags ask each plot whether it has selected its copy and pass changes to that plot's
 * Select, which also picks the axis.
 */
using System.Windows.Media;
using JalleTro;

namespace RalbeTro.Controls.TimeSeries
{
    /// <summary>
    /// One legend entry: a series that can be put on the top plot, the bottom plot or both, each
    /// plot drawing it in its own colour.
    /// </summary>
    public class HourlyPlotSeriesLegendViewModel : ViewModelBase
    {
        private readonly HourlyPlotViewModel _topPlot;
        private readonly HourlyPlotViewModel _bottomPlot;

        public HourlyPlotSeriesLegendViewModel(HourlyPlotSeriesViewModel topSeries, HourlyPlotSeriesViewModel bottomSeries,
            HourlyPlotViewModel topPlot, HourlyPlotViewModel bottomPlot)
        {
            TopSeries = topSeries;
            BottomSeries = bottomSeries;
            _topPlot = topPlot;
            _bottomPlot = bottomPlot;
            // Selection can also change outside this entry, through a profile, Clear or a restored
            // view state, so any change to the plot's collection re-raises the flag.
            _topPlot.SelectedSeries.CollectionChanged += (s, e) => RaisePropertyChanged(nameof(IsOnTopPlot));
            _bottomPlot.SelectedSeries.CollectionChanged += (s, e) => RaisePropertyChanged(nameof(IsOnBottomPlot));
        }

        public HourlyPlotSeriesViewModel TopSeries { get; }
        public HourlyPlotSeriesViewModel BottomSeries { get; }

        public string Id => TopSeries.Id;
        public string Name => TopSeries.Name;
        public string Units => TopSeries.Units;

        public Color Color
        {
            get => TopSeries.Color;
            set
            {
                // Both copies take the new colour so the two plots draw the series alike.
                TopSeries.Color = value;
                BottomSeries.Color = value;
                RaisePropertyChanged();
            }
        }

        public bool IsOnTopPlot
        {
            get => _topPlot.IsSelected(TopSeries);
            set => _topPlot.Select(TopSeries, value);
        }

        public bool IsOnBottomPlot
        {
            get => _bottomPlot.IsSelected(BottomSeries);
            set => _bottomPlot.Select(BottomSeries, value);
        }

        public override string ToString() => Name;
    }
}
