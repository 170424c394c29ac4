/*
 * Assembles the front result for one solved system. Storage, PV, wind and regulation market
 * results come from their own utilities, and the annual operating expense is derived here from the
 * discounted cash flow.
 */
using System;
using System.Linq;
using BelviNia.Model.Components;
using BelviNia.Model.Components.Storage;

namespace BelviNia.Model.Results
{
    public static class FrontResultUtils
    {
        public static FrontResult CalculateResult(SolviVelblem problem, ResultSummary summary, Homer.DetailedResults results)
        {
            var modelNames = problem.AllComponents.Select(c => c.Name).ToList();
            // Sums discounted operating and fuel items whose component name matches a component of
            // the problem. The sum is then negated and multiplied by a capital recovery factor
            // taken from the first result problem, not from the problem argument; for example, a
            // sum of -100000 with a factor of 0.08 gives 8000.
            var operatingAnnual = results.CashFlow.Discounted.Where(x => x.Category == CashFlow.Category.Operating || x.Category == CashFlow.Category.Fuel).
                                          Where(x => modelNames.Contains(x.Component)).Sum(x => x.Value);

            var crf = CashFlowUtils.CalculateCapitalRecoveryFactor(results.ResultProblems[0]);

            return new FrontResult
            {
                Storage = StorageResultUtils.CalculateStorageResult(problem, results, summary),
                Pv = PvResultUtils.CalculatePvResult(problem, results, summary),
                Wind = WindResultUtils.CalculateWindResult(problem, results, summary),
                OperatingExpenseAnnual = -operatingAnnual * crf,
                RegulationMarketResult = RegulationMarketResultUtils.CalculateRegulationMarketResult(problem, results)
            };
        }
    }

    public class FrontResult
    {
        public StorageResult Storage { get; set; }
        public PvResult Pv { get; set; }
        public WindResult Wind { get; set; }
        public decimal OperatingExpenseAnnual { get; set; }
        public RegulationMarketResult RegulationMarketResult { get; set; }
    }
}
