/*
 * Builds the savings summary page, which compares the base case with the proposed system.
 * GetSavingsData splits the annualized savings into demand, energy, outage, demand response, O&M,
 * replacement and a remaining "Other" category. The resulting waterfall inputs feed both the
 * numbered intro list and the waterfall chart, and a monthly utility bill bar chart follows them.
 * GetOutageSavings and GetAnnualizedCostExcludingCapital share one annualizing rule. The section
 * is included only when the proposed and base optimization cases differ.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using RalbeTro.Controls.Design.UtilityDesign;
using RalbeTro.Controls.Reporting.SectionDesign.ReportTemplates;
using RalbeTro.Controls.Reporting.Utils;
using ObvoMex.Model;
using BelviNia.Model;
using BelviNia.Model.Results;
using static BelviNia.Model.Results.CashFlow;
using BelviNia.Utils;
using Telerik.Windows.Documents.Model;
using Unit = Telerik.Windows.Documents.Model.Unit;

namespace RalbeTro.Controls.Reporting.SectionDesign.Client
{
    public class ClientSavingsSummarySection : ReportSection
    {
        /// <summary>
        /// Stored so IncludedAndCheckedInReport, which receives no context parameter, can compare
        /// the two cases.
        /// </summary>
        private readonly ReportContext _context;
        public ClientSavingsSummarySection(ReportContext context) : base(context)
        {
            _context = context;
        }

        public override string Name
        {
            get { return "Savings Summary"; }
        }

        public override IEnumerable<Telerik.Windows.Documents.Model.Section> GetSection(ReportContext context)
        {
            yield return DocumentUtils.MakeSection(null,
                GetSavingsSummary(context),
                context, 
                true,
                new ClientHeaderData() { SectionName = Name });
        }

        private IEnumerable<Block> GetSavingsSummary(ReportContext context)
        {
            // The same data object drives both the intro descriptions and the chart, so the
            // numbered list and the chart bars are built from one calculation.
            WaterfallChartInputs data = GetSavingsData(context);

            // this section intro appears regardless of the availability of savings data
            foreach (var introBlock in GetSavingsChartIntro(context, data.Descriptions))
                yield return introBlock;

            // The chart is yielded after the intro list, so it appears below the category
            // descriptions.
            Block chart = ChartUtils.GetWaterfallChart(context, data);
            yield return chart;

            Paragraph monthlyBillParagraph = new Paragraph();
            monthlyBillParagraph.Inlines.Add(new Span("Your monthly utility bill savings by month:"));
            monthlyBillParagraph.Style = context.Template.DocumentStyle.PageDescriptionStyle;
            yield return monthlyBillParagraph;

            foreach (Paragraph p in GetMonthlyBillBarChart())
                yield return p;
        }

        private IEnumerable<Paragraph> GetMonthlyBillBarChart()
        {
            // When the proposed case equals the base case there is nothing to compare, so only the
            // proposed bills are charted.
            if (Context.ProposedSystemResults.OptimizationCase != Context.BaseCaseResults.OptimizationCase)
            {
                // the case where there is a base case
                var costs = UtilityBillViewModel.ComputeCosts(Context.ProposedSystemResults.DetailedResults.ResultModels[0],
                    UtilityBillViewModel.CategoryChoices.Costs);
                var baseCosts = UtilityBillViewModel.ComputeCosts(Context.BaseCaseResults.DetailedResults.ResultModels[0],
                    UtilityBillViewModel.CategoryChoices.Costs);
                yield return ChartUtils.GetUtilityComparisonBarChart(costs, baseCosts, Context, "",
                    string.Format(new HomerNumberFormatter(), "{0:C3}", "Cost (" + Context.ProposedSystemResults.CurrencySymbol + ")"),
                    "Monthly Utility Bills");
            }
            else
            {
                // the no base case case
                var costs = UtilityBillViewModel.ComputeCosts(Context.ProposedSystemResults.DetailedResults.ResultModels[0],
                UtilityBillViewModel.CategoryChoices.Costs);
                yield return ChartUtils.GetUtilityBarChart(costs, Context, "", 
                    string.Format(new HomerNumberFormatter(), "{0:C3}", "Cost"));
            }
        }

        /// <summary>
        /// Each category is added only when its magnitude exceeds 1, but every computed amount is
        /// still subtracted when "Other" is derived, so hidden small values stay out of the
        /// remainder.
        /// </summary>
        private WaterfallChartInputs GetSavingsData(ReportContext context)
        {
            WaterfallChartInputs items = new WaterfallChartInputs();

            // Uses the proposed grid's demand response credit when present; otherwise the base
            // case credit negated; if both are missing, decimal.Zero minus null is null and the
            // result falls to 0.
            decimal demandResponseSavings = context
                                                .ProposedSystemResults.DetailedResults.ResultModels[0]
                                                .ComplexGrid?
                                                .DemandResponseCredit?
                                                .Value
                                            ?? (decimal.Zero - context
                                                   .BaseCaseResults.DetailedResults.ResultModels[0]
                                                   .ComplexGrid?
                                                   .DemandResponseCredit?
                                                   .Value)
                                            ?? 0;
            // A null summary value is treated as no demand charge savings.
            decimal demandChargeSavings = (decimal?) context.ProposedSystemResults.OptimizationCase.ResultSummary
                                              .DemandChargeSavings
                                          ?? 0;
            if (Math.Abs(demandChargeSavings) > 1)
            {
                // The demand bar excludes demand response savings, which get their own bar further
                // down.
                items.AddItem("Demand", demandChargeSavings - demandResponseSavings, "Demand: Savings from demand charge reduction");
            }

            decimal energyChargeSavings = (decimal?) context.ProposedSystemResults.OptimizationCase.ResultSummary
                                              .EnergyChargeSavings
                                          ?? decimal.Zero;
            if (Math.Abs(energyChargeSavings) > 1)
            {
                items.AddItem("Energy", energyChargeSavings, "Energy: Consumption reduction and self-consumption");
            }

            decimal outageSavings = GetOutageSavings(context.ProposedSystemResults, context.BaseCaseResults);
            if (Math.Abs(outageSavings) > 1)
            {
                items.AddItem("Outages", outageSavings, "Outages: Cost savings related to utility service interruptions");
            }
            if (Math.Abs(demandResponseSavings) > 1)
            {
                items.AddItem("Demand Response", demandResponseSavings, "Demand Response: Programs incentivize reduced consumption at specific dates and times");
            }

            // O&M savings are the drop in O&M cost with the demand and energy charge savings
            // removed, so a cost drop of 900 with demand 300 and energy 200 gives 400.
            decimal omSavings = (decimal) (context.BaseCaseResults.OptimizationCase.ResultSummary.OmCost - context.ProposedSystemResults.OptimizationCase.ResultSummary.OmCost) - 
                                demandChargeSavings - 
                                    energyChargeSavings;
            if (Math.Abs(omSavings) > 1)
            {
                items.AddItem("O&M", omSavings, "O&M: Operating and maintenance costs of the proposed components");
            }

            //  replacement
            // - capital recovery factor * capital depreciated
            decimal replacementSavings = (
                                             context.ProposedSystemResults.DetailedResults.CashFlow.Discounted.Where(x => x.Category == Category.Replacement || x.Category == Category.OtherCapital).Sum(x => x.Value)
                                             - 
                                             context.BaseCaseResults.DetailedResults.CashFlow.Discounted.Where(x => x.Category == Category.Replacement || x.Category == Category.OtherCapital).Sum(x => x.Value)
                                              ) 
                                         * CashFlowUtils.CalculateCapitalRecoveryFactor(context.Homer.CalculatedProblem);

            // Replacement savings are the proposed minus base discounted sums of Replacement and
            // OtherCapital flows, annualized by the calculated problem's capital recovery factor.
            if (Math.Abs(replacementSavings) > 1)
            {
                items.AddItem("Replacements", replacementSavings, "Replacements: Cost to replace proposed system components over the project lifetime");
            }

            // Total savings are the base annualized cost minus the proposed one, with capital
            // excluded from both by the same rule.
            var baseCaseAnnualized = GetAnnualizedCostExcludingCapital(context.BaseCaseResults.DetailedResults);
            var proposedAnnualized = GetAnnualizedCostExcludingCapital(context.ProposedSystemResults.DetailedResults);

            var totalSavings = baseCaseAnnualized - proposedAnnualized;

            // With a total of 1000, demand 300, energy 200, outage 0, O&M 100 and replacement 50,
            // the remainder is 350; demand response savings are not subtracted here.
            var other = totalSavings 
                        - demandChargeSavings 
                        - energyChargeSavings 
                        - outageSavings
                        - omSavings 
                        - replacementSavings;

            if (Math.Abs(other) > 1)
            {
                items.AddItem("Other", other, "Other: Cost differences not included in the other categories");
            }

            // The total is always added, even when it is zero or below the threshold.
            items.AddItem("Total", totalSavings , "Total: The total savings (annualized) of the proposed system");

            return items;
        }

        /// <summary>
        /// Emits one intro paragraph, then one numbered list paragraph for each description, all
        /// tied to one list.
        /// </summary>
        private IEnumerable<Block> GetSavingsChartIntro(ReportContext context, List<string> descriptions)
        {
            Paragraph paragraph = new Paragraph();
            paragraph.Inlines.Add(new Span("The chart summarizes down your estimated annual savings in the following categories:"));
            paragraph.Style = context.Template.DocumentStyle.PageDescriptionStyle;
            yield return paragraph;

            // The list is registered with the context's document so that the paragraphs sharing
            // its ID are numbered in sequence.
            var list = new Telerik.Windows.Documents.Lists.DocumentList(Telerik.Windows.Documents.Lists.DefaultListStyles.Numbered, context.Document);

            foreach (var description in descriptions)
            {
                var item = new Paragraph();

                item.Inlines.Add(new Span(description));
                item.Style = context.Template.DocumentStyle.PageDescriptionStyle;

                item.ListId = list.ID;
                item.LeftIndent = Unit.InchToDip(.8);
                yield return item;
            }
        }

        /// <summary>
        /// Compares the two cases with the != operator, the same test GetMonthlyBillBarChart uses
        /// to choose between its two charts.
        /// </summary>
        public override bool IncludedAndCheckedInReport(ResultModel result, SolviVelblem problem)
        {
            return _context.ProposedSystemResults.OptimizationCase != _context.BaseCaseResults.OptimizationCase;
        }

        /// <summary>
        /// Outage cost for a case is its annualized cost minus that of the same case without
        /// reliability effects; a base of 5000 against 4200 and a proposed 3000 against 2900 give
        /// 800 − 100 = 700.
        /// </summary>
        private decimal GetOutageSavings(ReportResults proposedCase, ReportResults baseCase)
        {
            // Both results are computed with CancellationToken.None, so this work cannot be
            // cancelled once report generation reaches it.
            var baseCaseNoService = baseCase.OptimizationCase.GetNoReliabilityDetailedResults(Context.Homer.CalculatedProblem, CancellationToken.None, LibraryServiceExtensions.ExtensionLibraryPathResolver);
            var proposedNoService = proposedCase.OptimizationCase.GetNoReliabilityDetailedResults(Context.Homer.CalculatedProblem, CancellationToken.None, LibraryServiceExtensions.ExtensionLibraryPathResolver);
        
            var  baseCaseAnnualized = GetAnnualizedCostExcludingCapital(baseCase.DetailedResults);
            var proposedAnnualized = GetAnnualizedCostExcludingCapital(proposedCase.DetailedResults);

            var baseCaseNoServiceAnnualized = GetAnnualizedCostExcludingCapital(baseCaseNoService);
            var proposedNoServiceAnnualized = GetAnnualizedCostExcludingCapital(proposedNoService);

            var baseOutageAnnualized = baseCaseAnnualized - baseCaseNoServiceAnnualized;
            var proposedOutageAnnualized = proposedAnnualized - proposedNoServiceAnnualized;

            var outageSavings = baseOutageAnnualized - proposedOutageAnnualized;
            return outageSavings;

        }

        /// <summary>
        /// Removes the Capital category from the discounted total, then annualizes and negates it:
        /// a total of -100000, capital of -40000 and a factor of 0.08 give 4800.
        /// </summary>
        private decimal GetAnnualizedCostExcludingCapital(BelviNia.Model.Homer.DetailedResults result)
        {
            var recoveryFactor = CashFlowUtils.CalculateCapitalRecoveryFactor(Context.Homer.Problem);
            var discountedTotal = result.CashFlow.DiscountedTotalValue;
            // Capital is read from NominalByCategory, and a missing Capital entry counts as zero.
            var discountedCapital =
                result.CashFlow.NominalByCategory
                          .FirstOrDefault(x => x.Category == Category.Capital)?.Value ?? decimal.Zero;

            // The recovery factor here comes from Context.Homer.Problem rather than
            // CalculatedProblem.
            var value = -(discountedTotal - discountedCapital) * recoveryFactor;
            return value;
        }
    }
}
