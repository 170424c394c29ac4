using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace BelviNia.Model
{
    /// <summary>
    /// The results of one calculation: one sensitivity case per sensitivity value combination,
    /// the merged engine report, the run time and whether the results still match the problem.
    /// Stored in the "results" entry of project files; the sensitivity cases themselves are stored
    /// as separate "cases/N" entries, so they are not part of this contract.
    /// </summary>
    [DataContract(Namespace = "")]
    public class HomerResults
    {
        public HomerResults(List<SensitivityCase> sensitivityCases)
        {
            SensitivityCases = sensitivityCases ?? new List<SensitivityCase>();
            Report = new SolutionReport();
        }

        [IgnoreDataMember]
        public List<SensitivityCase> SensitivityCases { get; set; }

        /// <summary>
        /// Errors, warnings and optimization counts of all engine runs of the calculation.
        /// </summary>
        [DataMember]
        public SolutionReport Report { get; set; }

        [DataMember]
        public TimeSpan CalculationTime { get; set; }

        /// <summary>
        /// Milliseconds the calculation took per simulated case, 0 when nothing was simulated.
        /// </summary>
        public double SimulationSpeedSlowest
        {
            get
            {
                var simulations = SensitivityCases?.Sum(x => x.AllCases.Count()) ?? 0;
                return simulations == 0 ? 0 : CalculationTime.TotalMilliseconds / simulations;
            }
        }

        /// <summary>
        /// False once the problem was changed after the calculation.
        /// </summary>
        [DataMember]
        public bool MatchModel { get; set; }

        /// <summary>
        /// Merges the reports of the sensitivity runs into Report: optimization counts are added,
        /// errors and warnings are appended once each.
        /// </summary>
        public void AddWarnings(List<SolutionReport> reports)
        {
            if (reports == null) return;
            if (Report == null) Report = new SolutionReport();
            foreach (var report in reports.Where(x => x != null))
            {
                Report.Optimization += report.Optimization;
                if (report.Errors != null)
                {
                    Report.Errors.AddRange(report.Errors.Where(e => !Report.Errors.Contains(e)));
                }
                if (report.Warnings != null)
                {
                    Report.Warnings.AddRange(report.Warnings.Where(w => !Report.Warnings.Contains(w)));
                }
                if (Report.EngineVersion == null) Report.EngineVersion = report.EngineVersion;
                if (Report.ProductVersion == null) Report.ProductVersion = report.ProductVersion;
            }
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // The constructor does not run on deserialization.
            if (SensitivityCases == null) SensitivityCases = new List<SensitivityCase>();
            if (Report == null) Report = new SolutionReport();
        }
    }
}
