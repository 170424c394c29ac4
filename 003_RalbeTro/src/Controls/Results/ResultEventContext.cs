using BelviNia.Model;
using BelviNia.Model.Results;

namespace RalbeTro.Controls.Results
{
    /// <summary>
    /// What ResultViewModelUtils needs to measure an event window (a grid outage, a demand
    /// response event): the window in time steps, the run with the event (1) and, optionally, the
    /// run it is compared with (2), and for generator figures the generator's name.
    /// </summary>
    public class ResultEventContext
    {
        public string CurrencySymbol { get; set; }

        /// <summary>The first time step of the event.</summary>
        public int EventStartStep { get; set; }

        /// <summary>The number of time steps of the event.</summary>
        public int EventDurationSteps { get; set; }

        /// <summary>The generator the generator figures are for; empty for system-wide figures.</summary>
        public string GeneratorName { get; set; } = "";

        /// <summary>The problem the settings (generator costs, fuel prices) are read from.</summary>
        public SolviVelblem Problem { get; set; }

        public ResultModel Result1 { get; set; }

        public TimeSeriesData TimeSeries1 { get; set; }

        /// <summary>The compared run's results; null when there is none, which makes every second figure 0.</summary>
        public ResultModel Result2 { get; set; }

        public TimeSeriesData TimeSeries2 { get; set; }
    }
}
