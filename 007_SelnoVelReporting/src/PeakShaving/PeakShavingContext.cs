/*
 * Carries the data a peak-shaving report template renders: load and thermal load statistics, the
 * optimization case, string maps keyed by name, peak days, summary table contents, system
 * summaries and the currency. It holds no logic, so each property stays unset until a caller fills
 * it.
 */
namespace SelnoVel.Reporting.PeakShaving
{
    using System.Collections.Generic;

    using SolsaTia.Model.Utils;

    using BelviNia.Model;
    using BelviNia.Model.Components.Utility;

    using Path = System.IO.Path;

    public class PeakShavingContext
    {
        public string Name { get; set; }
        public string Title { get; set; }

        public List<MonthlyStatistics> LoadStatistics { get; set; }
        public List<MonthlyStatistics> ThermalLoadStatistics { get; set; }

        public SensitivityCase Optimization { get; set; }

        public Dictionary<string, string> Csvs { get; set; }
        public Dictionary<string, string> Dmaps { get; set; }

        public System.DateTime PeakDay { get; set; }
        public System.DateTime PeakThermalDay { get; set; }

        public List<string> SummaryTableColumnNames { get; set; }
        public Dictionary<string, List<string>> SummaryTableRows { get; set; }

        /// <summary>
        /// Winner is a separate reference, and nothing here ties it to an entry in Systems.
        /// </summary>
        public SystemSummary Winner { get; set; }

        public List<SystemSummary> Systems { get; set; }

        public Dictionary<string, List<UtilityCostSummaryItem>> GridCostSummaries { get; set; }

        public string Currency { get; set; }
    }
}
