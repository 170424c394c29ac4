/*
 * Presents one Tlc result: its output series from the shared time-series data and a statistics
 * table. TlcOutput returns null when no time series was given. TlcInfo lists operating hours and
 * mean, max and min output, then one row per extension result, and it needs the result passed to
 * the constructor.
 */
using System.Collections.Generic;
using System.Linq;
using RalbeTro.Utils;
using BelviNia.Model.Results;

namespace RalbeTro.Controls.Results
{
    internal class TlcResultsViewModel : ControlsViewModel
    {
        private readonly ResultTlc _tlc;

        private readonly TimeSeriesData _timeseries;

        /// <summary>
        /// Required for xaml -D copy/paste
        /// </summary>
        public TlcResultsViewModel()
        { }

        public TlcResultsViewModel(ResultTlc tlc, TimeSeriesData timeseries)
        {
            _tlc = tlc;
            _timeseries = timeseries;
            Name = tlc.Name;
        }

        public string Name { get; private set; }

        public override string ToString()
        {
            return Name;
        }

        public TimeSeriesColumn TlcOutput
        {
            get
            {
                if (_timeseries == null)
                    return null;
                // The column is found by kind alone, not by component name, so every instance
                // reading the same data gets the same series.
                return _timeseries.GetTimeSeriesColumn(TimeSeriesData.ColumnName.TlcThermalOutput);
            }
        }

        public List<SimpleInfo> TlcInfo
        {
            get
            {
                var items = new List<SimpleInfo>
                {
                    new SimpleInfo(Properties.Resources.TlcResultsViewModel_TlcInfo_Operating_hours, _tlc.HoursOfOperation),
                    new SimpleInfo(Properties.Resources.TlcResultsViewModel_TlcInfo_Mean_output, _tlc.MeanOutput),
                    new SimpleInfo(Properties.Resources.TlcResultsViewModel_TlcInfo_Max__output, _tlc.MaxOutput),
                    new SimpleInfo(Properties.Resources.TlcResultsViewModel_TlcInfo_Min__output, _tlc.MinOutput)
                };


                // Extension results follow the four fixed rows, in their own order.
                items.AddRange(_tlc.ExtensionResults.Select(er => new SimpleInfo(er)));


                return items;
            }
        }
    }
}
