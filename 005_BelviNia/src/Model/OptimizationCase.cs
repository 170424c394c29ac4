/*
 * Holds one solved combination of design-case values with its result summary, and produces and
 * caches the heavier results derived from it only when asked. Detailed results and the dispatch,
 * peak-shaving and EV-charging logs come from Homer.GenerateTimeSeries, run with the stored Cases
 * and ResultSummary, and each is kept in a private cache so later calls reuse it. Separate caches
 * hold runs with all outages disabled and runs with only resilience outages disabled. Cases are
 * ordered by their summary metric. The economics methods overwrite the comparison fields of the
 * summary with cash-flow metrics, computed either against a base case or from the sensitivity case
 * alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using static BelviNia.Model.Homer;
using BelviNia.Model.Results;
using BelviNia.Serialization;
using BelviNia.Serialization.Homer2Xml;
using BelviNia.Utils;
using JetBrains.Annotations;
using Newtonsoft.Json;


namespace BelviNia.Model
{
    // This is used for a particular set of Design Cases.
    [DataContract(Namespace = "")]
    public class OptimizationCase : IComparable, IComparable<OptimizationCase>
    {
        #region Property Identifiers

        [IgnoreDataMember]
        private string _sensitivity;
        /// <summary>
        /// Builds a key from every design case as "Name/Value:" after sorting, so two cases that
        /// sort as A=1 then B=2.5 give "A/1:B/2.5:". The text is cached until Cases is replaced.
        /// </summary>
        public string Sensitivity
        {
            get
            {
                if (_sensitivity != null)
                {
                    return _sensitivity;
                }

                // The sort works in place on the Cases list, so the key does not depend on the
                // order in which cases were added, and callers see the list reordered afterwards.
                Cases.Sort();
                var result = new StringBuilder();
                foreach (var dc in Cases)
                {
                    result.Append(dc.Name + "/" + dc.Value + ":");
                }
                
                _sensitivity = result.ToString();
                return _sensitivity;
            }
        }

        #endregion

        #region DataMembers

        private List<DesignCase> _cases;
        [DataMember]
        public List<DesignCase> Cases
        {
            get => _cases;
            set
            {
                _cases = value;
                // Clearing the cached key makes the next read of Sensitivity rebuild it from the
                // new list.
                _sensitivity = null;
            }
        }

        /// <summary>
        /// Reads straight through ResultSummary, so it needs a non-null summary.
        /// </summary>
        public List<DesignCase> OptimizationDesignCases => ResultSummary.OptimizationDesignCases;

        [IgnoreDataMember]
        private Results.ResultCategory? _category;

        /// <summary>
        /// Built from ResultSummary on the first read, stored in the nullable backing field and
        /// reused on every later read.
        /// </summary>
        [JsonProperty]
        public Results.ResultCategory Category => _category ?? (_category = new Results.ResultCategory(ResultSummary)).Value;

        /// <summary>
        /// Summary of the solved case. A null value makes Infeasible report true.
        /// </summary>
        [DataMember]
        public Results.ResultSummary ResultSummary { get; set; } = null;
        [IgnoreDataMember]
        public bool MultiSelect { get; set; } = false;

        #endregion

        #region DetailedResults

        /// <summary>
        /// Main cache of time-series results. GenerateDetail or LoadDetail fills it and Cleanup
        /// drops it.
        /// </summary>
        [IgnoreDataMember]
        private DetailedResults DetailedResults { get; set; } = null;

        /// <summary>
        /// Returns the first result model, or null when the list is empty, and needs
        /// DetailedResults to be loaded already.
        /// </summary>
        public Results.ResultModel Result => DetailedResults.ResultModels.FirstOrDefault();

        public DetailedResults GetDetailedResults([NotNull] SolviVelblem problem, CancellationToken cancellationToken, Func<IExtensionLibrary, string> extensionResolver, IProgress<int> progress = null)
        {
            // Returns the cached results when present. Otherwise it runs the full simulation once
            // and stores the output, so progress and cancellation apply only to that first run.
            return DetailedResults ?? GenerateDetail(problem, cancellationToken, extensionResolver, progress);
        }

        /// <summary>
        /// The dispatch log is cached on DetailedResults, so the detailed results must already
        /// exist. The simulation runs in DispatchLog mode only when no log is stored yet.
        /// </summary>
        public List<Results.DispatchLog> GetDispatchLog([NotNull] SolviVelblem problem, Func<IExtensionLibrary, string> extensionResolver)
        {
            var parameters = new GenerateTimeSeriesParameters(problem, Cases, ResultSummary)
            {
                ExtensionResolver = extensionResolver,
                RunMode = TimeSeriesMode.DispatchLog
            };

            return DetailedResults.DispatchLogs ?? (DetailedResults.DispatchLogs = Homer.GenerateTimeSeries(parameters).DispatchLogs);
        }

        /// <summary>
        /// Uses the same caching pattern as GetDispatchLog, running in PeakShavingLog mode.
        /// </summary>
        public List<PeakshavingLog> GetPeakshavingLog([NotNull] SolviVelblem problem, Func<IExtensionLibrary, string> extensionResolver)
        {
            var parameters = new GenerateTimeSeriesParameters(problem, Cases, ResultSummary)
            {
                ExtensionResolver = extensionResolver,
                RunMode = TimeSeriesMode.PeakShavingLog
            };

            return DetailedResults.PeakshavingLogs ?? (DetailedResults.PeakshavingLogs = Homer.GenerateTimeSeries(parameters).PeakshavingLogs);
        }

        /// <summary>
        /// Uses the same caching pattern for EV charging, running in EvChargingLog mode.
        /// </summary>
        public List<EvChargingLog> GetEvChargingLog([NotNull] SolviVelblem problem, Func<IExtensionLibrary, string> extensionResolver)
        {
            var parameters = new GenerateTimeSeriesParameters(problem, Cases, ResultSummary)
            {
                ExtensionResolver = extensionResolver,
                RunMode = TimeSeriesMode.EvChargingLog
            };

            return DetailedResults.EvChargingLogs ?? (DetailedResults.EvChargingLogs = Homer.GenerateTimeSeries(parameters).EvChargingLogs);
        }

        /// <summary>
        /// Private shortcut without cancellation or progress, used by the per-year accessors below.
        /// </summary>
        DetailedResults GetDetailedResults([NotNull] SolviVelblem problem, Func<IExtensionLibrary, string> extensionResolver)
        {
            return GetDetailedResults(problem, CancellationToken.None, extensionResolver);
        }

        /// <summary>
        /// The year argument indexes the ResultModels collection, so 0 selects the first simulated
        /// year.
        /// </summary>
        public Results.ResultModel GetResultModel([NotNull] SolviVelblem problem, Func<IExtensionLibrary, string> extensionResolver, int year = 0)
        {
            return GetDetailedResults(problem, extensionResolver).ResultModels[year];
        }

        /// <summary>
        /// As in GetResultModel, the year argument indexes the TimeSeries collection starting from
        /// 0.
        /// </summary>
        public Results.TimeSeriesData GetTimeSeries([NotNull] SolviVelblem problem, Func<IExtensionLibrary, string> extensionResolver, int year = 0)
        {
            return GetDetailedResults(problem, extensionResolver).TimeSeries[year];
        }

        public List<Results.TimeSeriesData> GetMultiyearTimeSeries([NotNull] SolviVelblem problem, Func<IExtensionLibrary, string> extensionResolver)
        {
            return GetDetailedResults(problem, extensionResolver).TimeSeries;
        }

        public Results.CashFlow GetCashFlow([NotNull] SolviVelblem problem, Func<IExtensionLibrary, string> extensionResolver)
        {
            return GetDetailedResults(problem, extensionResolver).CashFlow;
        }

        /// <summary>
        /// Runs the simulation with the stored Cases and ResultSummary and replaces the main cache
        /// with its output.
        /// </summary>
        DetailedResults GenerateDetail([NotNull] SolviVelblem problem, CancellationToken cancellationToken,
            Func<IExtensionLibrary, string> extensionResolver, IProgress<int> progress = null)
        {
            DetailedResults = Homer.GenerateTimeSeries(problem, Cases, ResultSummary, cancellationToken, extensionResolver, progress);
            return DetailedResults;
        }

        #endregion

        #region Comparison/Metrics

        /// <summary>
        /// Name-to-value map that is built on the first read of SensitivityValues and kept
        /// afterwards.
        /// </summary>
        [IgnoreDataMember]
        private IReadOnlyDictionary<string, decimal> _sensitivityValues;

        /// <summary>
        /// Generates mapping of sensitivity dimension names to the value for that name.
        /// </summary>
        public IReadOnlyDictionary<string, decimal> SensitivityValues
        {
            get => _sensitivityValues ?? (_sensitivityValues = BuildSensitivityValues());
        }

        IReadOnlyDictionary<string, decimal> BuildSensitivityValues()
        {
            // Each design-case value is converted to decimal. Two cases with the same Name make
            // ToDictionary throw ArgumentException.
            return Cases.ToDictionary(x => x.Name, x => (decimal)x.Value);
        }


        public int CompareTo(object other)
        {
            // An argument that is not an OptimizationCase becomes null through the as cast, so
            // this instance compares as greater.
            return CompareTo(other as OptimizationCase);
        }

        public int CompareTo(OptimizationCase other)
        {
            // Any instance sorts after null.
            if (other == null) { return 1; }
            var cmp = ResultSummary.Metric.CompareTo(other.ResultSummary.Metric);
            if (cmp != 0) { return cmp; }
            // When the metrics are equal, an ordinal comparison of the summaries' text still gives
            // the cases a fixed order.
            return string.Compare(ResultSummary.ToString(), other.ResultSummary.ToString(), StringComparison.Ordinal);
        }

        /// <summary>
        /// Recomputes the economics of this case against baseCase and writes them into
        /// ResultSummary.
        /// </summary>
        public void UpdateCompareEconomics(SolviVelblem problemIn, SensitivityCase sensitivityCase, OptimizationCase baseCase, Func<IExtensionLibrary, string> extensionResolver, bool fast = false)
        {
            var problem = problemIn;
            // Unless fast is set, the metrics are computed on a clone that carries the sensitivity
            // case's design values, leaving problemIn untouched. With fast set, the caller's
            // problem is used as it stands, so it must already hold those values.
            if (!fast)
            {
                problem = problemIn.Clone();
                new VariableHelper(problem, false, false, true).SetValuesFromDesignCases(sensitivityCase.DesignCases);
            }

            // Without a base case there is nothing to compare against, so the comparison metrics
            // are set to null and the method returns before any cash-flow work.
            if (baseCase == null)
            {
                ResultSummary.PresentWorth = null;
                ResultSummary.AnnualWorth = null;
                ResultSummary.ReturnOnInvestment = null;
                ResultSummary.InternalRateOfReturn = null;
                ResultSummary.SimplePayback = null;
                ResultSummary.DiscountedPayback = null;
                ResultSummary.UtilitySavings = null;
                ResultSummary.DemandChargeSavings = null;
                ResultSummary.EnergyChargeSavings = null;
                return;
            }

            var metrics = CashFlowSequence1.CalculateMetrics(problem, extensionResolver, sensitivityCase, baseCase, this);
            ResultSummary.PresentWorth = metrics.PresentWorth;
            ResultSummary.AnnualWorth = metrics.AnnualWorth;
            ResultSummary.ReturnOnInvestment = metrics.ReturnOnInvestment;
            ResultSummary.InternalRateOfReturn = metrics.InternalRateOfReturn;
            ResultSummary.SimplePayback = metrics.SimplePayback;
            ResultSummary.DiscountedPayback = metrics.DiscountedPayback;
            ResultSummary.UtilitySavings = metrics.UtilitySavings;
            ResultSummary.DemandChargeSavings = metrics.DemandChargeSavings;
            ResultSummary.EnergyChargeSavings = metrics.EnergyChargeSavings;
            // Dividing the annual savings by the capital recovery factor gives their present-value
            // equivalent. For example, savings of 1000 with a factor of 0.08 give 12500.
            ResultSummary.UtilitySavingsTotal = metrics.UtilitySavings / (float)CashFlowUtils.CalculateCapitalRecoveryFactor(problem);
        }
        
        /// <summary>
        /// Overload without a base case: the metrics come from the sensitivity case and this case
        /// alone, and every field, including UtilitySavingsTotal, is written.
        /// </summary>
        public void UpdateCompareEconomics(SolviVelblem problemIn, SensitivityCase sensitivityCase, Func<IExtensionLibrary, string> extensionResolver, bool fast = false)
        {
            var problem = problemIn;
            if (!fast)
            {
                problem = problemIn.Clone();
                new VariableHelper(problem, false, false, true).SetValuesFromDesignCases(sensitivityCase.DesignCases);
            }

            var metrics = CashFlowSequence1.CalculateMetrics(problem, extensionResolver, sensitivityCase, this);
            ResultSummary.PresentWorth = metrics.PresentWorth;
            ResultSummary.AnnualWorth = metrics.AnnualWorth;
            ResultSummary.ReturnOnInvestment = metrics.ReturnOnInvestment;
            ResultSummary.InternalRateOfReturn = metrics.InternalRateOfReturn;
            ResultSummary.SimplePayback = metrics.SimplePayback;
            ResultSummary.DiscountedPayback = metrics.DiscountedPayback;
            ResultSummary.UtilitySavings = metrics.UtilitySavings;
            ResultSummary.DemandChargeSavings = metrics.DemandChargeSavings;
            ResultSummary.EnergyChargeSavings = metrics.EnergyChargeSavings;
            ResultSummary.UtilitySavingsTotal = metrics.UtilitySavings / (float)CashFlowUtils.CalculateCapitalRecoveryFactor(problem);
        }

        #endregion

        #region NoReliability

        /// <summary>
        /// Cache for a run with every outage disabled, kept apart from the main cache.
        /// </summary>
        [IgnoreDataMember]
        private DetailedResults NoReliabilityDetailedResults { get; set; } = null;

        public DetailedResults GetNoReliabilityDetailedResults(
            [NotNull] SolviVelblem problem, 
            CancellationToken cancellationToken, 
            Func<IExtensionLibrary, string> extensionResolver)
        {
            // Generates the results on the first call and reuses them afterwards, as
            // GetDetailedResults does.
            return NoReliabilityDetailedResults ?? GenerateNoReliabilityDetail(problem, cancellationToken, extensionResolver);
        }

        DetailedResults GenerateNoReliabilityDetail([NotNull] SolviVelblem problem, CancellationToken cancellationToken,
            Func<IExtensionLibrary, string> extensionResolver)
        {
            var parameters = new GenerateTimeSeriesParameters(problem, Cases, ResultSummary)
            {
                ExtensionResolver = extensionResolver,
                CancellationToken = cancellationToken,
                OutagesMode = OutagesMode.AllOutagesDisabled
            };
            NoReliabilityDetailedResults = Homer.GenerateTimeSeries(parameters);
            return NoReliabilityDetailedResults;
        }

        #endregion

        #region NoOutages

        /// <summary>
        /// Cache for a run with only resilience outages disabled.
        /// </summary>
        [IgnoreDataMember]
        private DetailedResults NoOutagesDetailedResults { get; set; } = null;

        public DetailedResults GetNoOutageDetailedResults(
            [NotNull] SolviVelblem problem, 
            CancellationToken cancellationToken, 
            Func<IExtensionLibrary, string> extensionResolver)
        {
            // Generates the results on the first call and returns the cache afterwards.
            return NoOutagesDetailedResults ?? GenerateNoOutageDetail(problem, extensionResolver);
        }

        DetailedResults GenerateNoOutageDetail([NotNull] SolviVelblem problem, 
            Func<IExtensionLibrary, string> extensionResolver)
        {
            var parameters = new GenerateTimeSeriesParameters(problem, Cases, ResultSummary)
            {
                ExtensionResolver = extensionResolver,
                OutagesMode = OutagesMode.ResilienceOutagesDisabled
            };
            NoOutagesDetailedResults = Homer.GenerateTimeSeries(parameters);
            return NoOutagesDetailedResults;
        }

        /// <summary>
        /// The no-outage log getters read and fill lists on NoOutagesDetailedResults, so
        /// GetNoOutageDetailedResults must have run first. Each log is generated with resilience
        /// outages disabled, matching that cache.
        /// </summary>
        public List<Results.DispatchLog> GetNoOutageDispatchLog([NotNull] SolviVelblem problem, Func<IExtensionLibrary, string> extensionResolver)
        {
            var parameters = new GenerateTimeSeriesParameters(problem, Cases, ResultSummary)
            {
                ExtensionResolver = extensionResolver,
                OutagesMode = OutagesMode.ResilienceOutagesDisabled,
                RunMode = TimeSeriesMode.DispatchLog
            };

            return NoOutagesDetailedResults.DispatchLogs ?? (NoOutagesDetailedResults.DispatchLogs = Homer.GenerateTimeSeries(parameters).DispatchLogs);
        }

        public List<PeakshavingLog> GetNoOutagePeakshavingLog([NotNull] SolviVelblem problem, CancellationToken cancellationToken,
            Func<IExtensionLibrary, string> extensionResolver)
        {
            var parameters = new GenerateTimeSeriesParameters(problem, Cases, ResultSummary)
            {
                ExtensionResolver = extensionResolver,
                OutagesMode = OutagesMode.ResilienceOutagesDisabled,
                RunMode = TimeSeriesMode.PeakShavingLog
            };

            return NoOutagesDetailedResults.PeakshavingLogs ?? (NoOutagesDetailedResults.PeakshavingLogs = Homer.GenerateTimeSeries(parameters).PeakshavingLogs);
        }

        public List<EvChargingLog> GetNoOutageEvChargingLog([NotNull] SolviVelblem problem, Func<IExtensionLibrary, string> extensionResolver)
        {
            var parameters = new GenerateTimeSeriesParameters(problem, Cases, ResultSummary)
            {
                ExtensionResolver = extensionResolver,
                OutagesMode = OutagesMode.ResilienceOutagesDisabled,
                RunMode = TimeSeriesMode.EvChargingLog
            };

            return NoOutagesDetailedResults.EvChargingLogs ?? (NoOutagesDetailedResults.EvChargingLogs = Homer.GenerateTimeSeries(parameters).EvChargingLogs);
        }

        #endregion

        /// <summary>
        /// Replaces the main cache with results read from files in the given directory instead of
        /// running a simulation, and records calculatedProblem as the problem they belong to.
        /// </summary>
        public void LoadDetail(string directory, [NotNull] SolviVelblem calculatedProblem)
        {
            var results = new DetailedResults();
            var context = new Homer2XmlWriterContext(calculatedProblem);
            results.AddResultsFromDirectory(directory, calculatedProblem, context);
            results.ResultProblems.Add(calculatedProblem);
            DetailedResults = results;
        }

        /// <summary>
        /// Releases the main detailed results, so a later GetDetailedResults call regenerates them.
        /// </summary>
        public void Cleanup()
        {
            DetailedResults?.Cleanup();
            DetailedResults = null;
        }

        /// <summary>
        /// A case is infeasible when it has no summary or when its summary lists at least one
        /// error.
        /// </summary>
        public bool Infeasible => ResultSummary == null ||
                        ResultSummary.Errors != null && ResultSummary.Errors.Count > 0;

        public override string ToString()
        {
            // Shows the metric, prefixed with "w" when the summary carries a warning.
            return (ResultSummary.HasWarning ? "w" : "") + ResultSummary.Metric;
        }
    }
}
