/*
 * Serializable state of a time-series view: settings for the top and bottom hourly plots, the
 * range start and end, and the selected year and outages combo-box positions as indexes.
 */
using Newtonsoft.Json;

namespace RalbeTro.Controls.ViewStates
{
    public class TimeSeriesViewState : IViewStateItem
    {
        [JsonProperty]
        public HourlyPlotViewState TopPlotViewState { get; set; }
        [JsonProperty]
        public HourlyPlotViewState BottomPlotViewState { get; set; }
        [JsonProperty]
        public double RangeStart { get; set; }
        [JsonProperty]
        public double RangeEnd { get; set; }
        [JsonProperty]
        public int SelectedYearIndex { get; set; }
        [JsonProperty]
        public int OutagesComboBoxIndex { get; set; }
    }
}
