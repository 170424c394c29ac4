/*
 * Serializable settings for one report section built from a time series: its time-series view
 * state and whether the plot goes into the report.
 */
using System.Diagnostics.CodeAnalysis;
using RalbeTro.Controls.ViewStates;
using BelviNia.Model;
using Newtonsoft.Json;
namespace RalbeTro.Controls.ViewStates
{
    public class ReportSectionTimeSeriesViewState : IViewStateItem
    {
        [JsonProperty]
        public TimeSeriesViewState TimeSeriesViewState { get; set; }
        [JsonProperty]
        public bool IncludePlotInReport { get; set; }
    }
}
