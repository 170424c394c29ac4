/*
 * Holds the state behind the time series plot designer: a chart view model built from simulation
 * time series, and a flag saying whether the charts go into the report. The constructor does all
 * of the setup. It leaves TimeSeriesViewModel null when there is nothing to plot, and callers
 * check for that before opening the designer.
 */
using System.Collections.Generic;
using System.Linq;
using RalbeTro.Utils;
using BelviNia.Model.Results;
using BelviNia.Model.TimeSeries;
using System.Windows.Controls;
using System.Windows.Input;
using JalleTro;

namespace RalbeTro.Controls.Reporting.SectionDesign.Common
{
    /// <summary>
    /// View model for the time series plot designer
    /// </summary>
    public class TimeSeriesPlotDesignerViewModel : ControlsViewModel
    {
        private bool _includeInReport;
        public Controls.TimeSeries.TimeSeriesViewModel TimeSeriesViewModel { get; set; }
        public bool AlwaysIncludedInSection { get;  }

        /// <summary>
        /// When true, this section will automatically be put into the report without the user selecting it.
        /// </summary>
        public bool IncludeInReport
        {
            get => _includeInReport;
            set => Set(ref _includeInReport, value);

        }

        public TimeSeriesPlotDesignerViewModel(List<TimeSeriesData> timeSeriesData,
            List<TimeSeriesData> noOutageTimeSeriesData, List<string> columnNames, bool alwaysIncludedInSection)
        {
            // Null or empty input returns early, leaving TimeSeriesViewModel null and both flags
            // false.
            if (timeSeriesData == null || timeSeriesData.IsEmpty())
            {
                return;
            }

            IDictionary<string, IReadOnlyList<ITimeSeries>> plotTimeSeries, compareTimeSeries;
            // When no-outage data exists, it becomes the plotted series and the actual results
            // become the comparison series.
            if (noOutageTimeSeriesData != null)
            {
                // compare with no outage time series data
                plotTimeSeries = TimeSeriesPlotUtils.CombineTimeSeries(noOutageTimeSeriesData, columnNames);
                compareTimeSeries = TimeSeriesPlotUtils.CombineTimeSeries(timeSeriesData, columnNames);
            }
            else
            {
                plotTimeSeries = TimeSeriesPlotUtils.CombineTimeSeries(timeSeriesData, columnNames);
                compareTimeSeries = null;
            }
            if (plotTimeSeries.IsEmpty())
            {
                return;
            }

            TimeSeriesViewModel = new Controls.TimeSeries.TimeSeriesViewModel(plotTimeSeries, compareTimeSeries, 0, 0, false, null);
            AlwaysIncludedInSection = alwaysIncludedInSection;
            // Sections that are always included start with the report flag already on.
            if (AlwaysIncludedInSection)
            {
                IncludeInReport = true;
            }
        }

        /// <summary>
        /// The command closes the window passed as its parameter; the designer window cancels that
        /// close and hides itself instead.
        /// </summary>
        public ICommand CloseCommand =>  new RelayCommand(o => ((System.Windows.Window) o).Close(), "Properties Close");
    }
}
