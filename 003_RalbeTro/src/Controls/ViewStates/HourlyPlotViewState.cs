/*
 * Serializable plot settings keyed by string: a colour for each series and whether each series is
 * selected, both starting as empty dictionaries.
 */
using BelviNia.Model;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Windows.Media;

namespace RalbeTro.Controls.ViewStates
{
    public class HourlyPlotViewState : IViewStateItem
    {
        [JsonProperty]
        public Dictionary<string, Color> SeriesColors { get; set; } = new Dictionary<string, Color>();
        [JsonProperty]
        public Dictionary<string, bool> SeriesSelected { get; set; } = new Dictionary<string, bool>();
    }
}
