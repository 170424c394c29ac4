using System.Collections.Generic;

namespace BelviNia.Model.Results
{
    /// <summary>
    /// Represents the contextual information needed for exporting a dispatch log
    /// </summary>
    public struct DispatchLogExportContext
    {
        /// <summary>
        /// As a struct, a copy duplicates these fields, but the List and problem references still
        /// point to the same objects. In default(DispatchLogExportContext) every field is null.
        /// </summary>
        public string ExportFilename;
        public string BrinotiaFilename;
        public List<string> SensitivityVariables;
        public OptimizationCase OptimizationCase;
        public SolviVelblem CalculatedProblem;
    }
}
