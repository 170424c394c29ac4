/*
 * Collects the chart data made while building a report, one list per chart kind, and defines the
 * record for a dmap chart's id, units, range and axis texts. The lists start empty and have
 * private setters, so callers add to them instead of replacing them.
 */
using System.Collections.Generic;

namespace RalbeTro.Controls.Reporting.SectionDesign
{
    public class ChartDataCache
    {
        public List<DmapData> Dmaps { get; private set; } = new List<DmapData>();

        public List<BarChartData> BarCharts { get; private set; } = new List<BarChartData>();

        public List<TimeSeriesChartData> TimeSeriesCharts { get; private set; } = new List<TimeSeriesChartData>();

        public List<LineChartData> LineCharts { get; private set; } = new List<LineChartData>();

        public List<WaterfallChartData> WaterfallCharts { get; private set; } = new List<WaterfallChartData>();
    }

    /// <summary>
    /// Unlike the other chart data classes, these bounds are set directly and are not derived from
    /// values.
    /// </summary>
    public class DmapData
    {
        public string Id { get; set; }

        public string Units { get; set; }

        public double Minimum { get; set; }

        public double Maximum { get; set; }

        public string YText { get; set; }

        public string XText { get; set; }
    }
}
