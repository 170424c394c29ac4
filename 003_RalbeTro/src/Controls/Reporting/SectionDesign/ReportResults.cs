/*
 * Gathers one optimization case's results for a report, computing them when the object is
 * constructed, with no cancellation. A second set of results without outages is computed only when
 * multiday outages are configured, and ResilienceModel reports whether it exists.
 */
using System.Linq;
using System.Threading;
using ObvoMex.Model;
using BelviNia.Model;
using static BelviNia.Model.Homer;
using BelviNia.Model.Outages;
using BelviNia.Model.Results;

namespace RalbeTro.Controls.Reporting.SectionDesign
{
    public class ReportResults
    {
        public DetailedResults DetailedResults { get; }

        public SensitivityCase SensitivityCase { get; }

        public OptimizationCase OptimizationCase { get; }

        public DetailedResults NoOutageDetailedResults { get; }

        /// <summary>
        /// Null when the detailed results hold no result models.
        /// </summary>
        public ResultModel FirstYearResults => DetailedResults.ResultModels.FirstOrDefault();

        public bool ResilienceModel => NoOutageDetailedResults != null;

        /// <summary>
        /// Taken from the first result problem only.
        /// </summary>
        public string CurrencySymbol => DetailedResults.ResultProblems[0].Currency.Symbol;

        public ReportResults(SolviVelblem calculatedProblem, SensitivityCase sensitivityCase, OptimizationCase optimizationCase)
        {
            DetailedResults = optimizationCase.GetDetailedResults(calculatedProblem, CancellationToken.None, LibraryServiceExtensions.ExtensionLibraryPathResolver, null);
            SensitivityCase = sensitivityCase;
            OptimizationCase = optimizationCase;
            NoOutageDetailedResults = calculatedProblem.SimulationParameters.OutageSettings.MultidayOutages.HasOutages ? optimizationCase.GetNoOutageDetailedResults(calculatedProblem, CancellationToken.None, LibraryServiceExtensions.ExtensionLibraryPathResolver) : null;
        }
    }
}
