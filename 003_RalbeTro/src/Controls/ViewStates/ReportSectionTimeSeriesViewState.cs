using System.Diagnostics.CodeAnalysis;
using RalbeTro.Controls.ViewStates;
using BelviNia.Model;
using BelviNia.Model.Hourly;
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
