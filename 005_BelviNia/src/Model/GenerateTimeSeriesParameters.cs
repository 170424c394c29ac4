using System;
using System.Collections.Generic;
using System.Threading;
using BelviNia.Model.Results;
using BelviNia.Utils;

namespace BelviNia.Model
{
    /// <summary>
    /// Input of Homer.GenerateTimeSeries: the calculated problem and the design cases and summary
    /// of the one result to simulate in detail. The run works on ClonedProblem, so the calculated
    /// problem is changed only where the run records something on it (StorageIndex).
    /// </summary>
    public class GenerateTimeSeriesParameters
    {
        public GenerateTimeSeriesParameters(SolviVelblem calculatedProblem, IList<DesignCase> sensitivityDesignCases,
            ResultSummary result, IProgress<int> progress = null)
        {
            CalculatedProblem = calculatedProblem;
            ClonedProblem = calculatedProblem.Clone();
            SensitivityDesignCases = sensitivityDesignCases ?? new List<DesignCase>();
            Result = result;
            Progress = progress;
        }

        public SolviVelblem CalculatedProblem { get; }

        public SolviVelblem ClonedProblem { get; }

        public IList<DesignCase> SensitivityDesignCases { get; }

        public ResultSummary Result { get; }

        public IProgress<int> Progress { get; set; }

        public TimeSeriesMode RunMode { get; set; } = TimeSeriesMode.Normal;

        public OutagesMode OutagesMode { get; set; } = OutagesMode.AllOutagesEnabled;

        /// <summary>
        /// Multi-day (resilience) outages are left out in both outage-disabling modes.
        /// </summary>
        public bool ResilienceOutagesDisabled => OutagesMode != OutagesMode.AllOutagesEnabled;

        /// <summary>
        /// Reliability outages are left out only when all outages are disabled.
        /// </summary>
        public bool ReliabilityOutagesDisabled => OutagesMode == OutagesMode.AllOutagesDisabled;

        public CancellationToken CancellationToken { get; set; } = CancellationToken.None;

        public Func<IExtensionLibrary, string> ExtensionResolver { get; set; }
    }
}
