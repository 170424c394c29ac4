using System.Collections.Generic;

namespace BelviNia.Model.Results
{
    /// <summary>
    /// Represents the contextual information needed for exporting a peak shaving log
    /// </summary>
    public struct PeakshavingLogExportContext
    {
        /// <summary>
        /// Copies share SensitivityVariables and CalculatedProblem. A default instance leaves all
        /// of them null.
        /// </summary>
        public string ExportFilename;
        public string BrinotiaFilename;
        public List<string> SensitivityVariables;
        public OptimizationCase OptimizationCase;
        public SolviVelblem CalculatedProblem;
    }
}
