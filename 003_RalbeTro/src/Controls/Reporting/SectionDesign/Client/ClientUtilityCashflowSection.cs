/*
 * Builds the "Utility Bill Details" section, which only has content when the proposed system's
 * first-year results report a utility. It emits a headed monthly bill table for the base case.
 * When the proposed system's optimization case differs from the base case's, it emits a second
 * table for the proposed system. Each table comes from a UtilityMonthlySummaryViewModel fed with
 * the first-year grid, the first time-series year and the case's demand limits. The table has a
 * twelve-column header row and one alternately shaded row per monthly entry. Null amounts print
 * "N/A"; other amounts are formatted through HomerNumberFormatter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using RalbeTro.Controls.Design.UtilityDesign;
using RalbeTro.Controls.Reporting.Utils;
using BelviNia.Model.Results;
using BelviNia.Utils;
using Telerik.Windows.Documents.Model;
using Telerik.Windows.Documents.Layout;
using Unit = Telerik.Windows.Documents.Model.Unit;

namespace RalbeTro.Controls.Reporting.SectionDesign.Client
{
    public class ClientUtilityCashflowSection : ReportSection
    {
        public ClientUtilityCashflowSection(ReportContext context) : base(context)
        {
        }

        public override IEnumerable<Section> GetSection(ReportContext context)
        {
            var sections = new List<Section>();
            // Without a utility the returned list is empty, so no section is produced even if the
            // section was selected.
            if (context.ProposedSystemResults.FirstYearResults.HasUtility)
            {
                sections.Add(DocumentUtils.MakeSection(null, GetUtilityProposalSummary(context), context, true, new ReportTemplates.ClientHeaderData { SectionName = Name }));
            }

            return sections;
        }

        public override bool IncludedAndCheckedInReport(ResultModel result, BelviNia.Model.SolviVelblem problem)
        {
            // Inclusion depends on the HasUtility of the result passed in, while GetSection checks
            // the proposed system's first-year results.
            return result.HasUtility;
        }

        public override string Name { get { return @"Utility Bill Details"; } }


        IEnumerable<Block> GetUtilityProposalSummary(ReportContext context)
        {
            yield return GetSubsectionHeader("Utility Monthly Summary - Current System", context);
            yield return MonthlyUtilityBillTable(context, context.BaseCaseResults);

            // Skips the second table when the proposed system uses the same optimization case as
            // the base case, which would repeat identical data.
            if (context.ProposedSystemResults.OptimizationCase != context.BaseCaseResults.OptimizationCase)
            {
                yield return GetSubsectionHeader("Utility Monthly Summary - Proposed System", context);
                yield return MonthlyUtilityBillTable(context, context.ProposedSystemResults);
            }
        }

        private static Paragraph GetSubsectionHeader(string s, ReportContext context)
        {
            var p = new Paragraph();
            p.Inlines.Add(new Span(s)
            {
                FontSize = context.Template.DocumentStyle.SectionHeadingFontSize,
                FontWeight = FontWeights.Bold,
                ForeColor = context.Template.DocumentStyle.SectionHeadingColor
            });
            // Adds 12 pt of space above each subsection heading, separating it from a preceding
            // table.
            p.SpacingBefore = Unit.PointToDip(12);
            return p;
        }

        private static Table MonthlyUtilityBillTable(ReportContext context, ReportResults result)
        {
            // Only the first time-series entry is used, and its own Year is passed alongside it to
            // the view model.
            var year = result.DetailedResults.TimeSeries[0];
            var utilitySummaryViewModel = new UtilityMonthlySummaryViewModel(
                result.FirstYearResults.ComplexGrid,
                year,
                year.Year,
                result.OptimizationCase.ResultSummary.DemandLimits);

            var colColors = new List<Color>
            {
                Color.FromRgb(219, 227, 227),
                Colors.White,
            };

            var headerColor = Color.FromRgb(200, 207, 214);

            // The order of these twelve headers must match the order of the cells added for each
            // month below; changing one without the other misaligns the columns.
            var headerLine = new List<string>
            {
                "Month",
                "Energy Purchased (kWh)",
                "Energy Sold (kWh)",
                "Net Energy Purchased (kWh)",
                "Peak Load (kW)",
                "Energy Charge",
                "Demand Charge",
                "Demand Response",
                "Fixed Charge",
                "Minimum Charge",
                "Taxes",
                "Total",
            };

            Table table = new Table();
            table.Rows.Add(new TableRow());
            // Header cells use 8 pt text on the header background, with no padding or alignment
            // set.
            table.Rows.Last.Cells.AddRange(headerLine.Select(t => new TableCell { Blocks = { new Paragraph { Inlines = { new Span(t) { FontSize = Unit.PointToDip(8d) } } } }, Background = headerColor }));

            var i = 0;
            foreach (var utilData in utilitySummaryViewModel.ResultUtilityMonthlySummaryData)
            {
                // The shade alternates per month row, starting with the gray shade for the first
                // month and then white.
                var color = colColors[i++ % colColors.Count];
                table.AddRow(new TableRow
                {
                    Cells =
                    {
                    MakeTextCell(utilData.Month, color),
                    MakeNumberCell(utilData.EnergyPurchased, color),
                    MakeNumberCell(utilData.EnergySold, color),
                    MakeNumberCell(utilData.NetEnergyPurchased, color),
                    MakeNumberCell(utilData.PeakLoad, color),
                    MakeCostCell(utilData.EnergyCharge, color),
                    MakeCostCell(utilData.DemandCharge, color),
                    MakeCostCell(utilData.DemandResponseCredit, color),
                    MakeCostCell(utilData.FixedCharge, color),
                    MakeCostCell(utilData.MinimumCharge, color),
                    MakeCostCell(utilData.Taxes, color),
                    MakeCostCell(utilData.Total, color),
                    }
                });
            }

            table.StyleName = context.Template.DocumentStyle.TableStyleName;

            return table;
        }

        private static TableCell MakeNumberCell(decimal? d, Color c)
        {
            // Formats with N3, giving three decimal places.
            return MakeTextCell(d == null ? "N/A" : string.Format(new HomerNumberFormatter(), "{0:N3}", d), c);
        }

        private static TableCell MakeCostCell(decimal? d, Color c)
        {
            // Formats with C2, a two-decimal currency string, through the same formatter as number
            // cells.
            return MakeTextCell(d == null ? "N/A" : string.Format(new HomerNumberFormatter(), "{0:C2}", d), c);
        }

        /// <summary>
        /// Unlike the cash flow section's cells, these set no padding or alignment and use 8 pt
        /// text.
        /// </summary>
        private static TableCell MakeTextCell(string s, Color c)
        {
            var result = new TableCell
            {
                Blocks =
                {
                    new Paragraph
                    {
                        Inlines =
                        {
                            new Span(s)
                            {
                                FontSize = Unit.PointToDip(8d)
                            }
                        }
                    }
                },
                Background = c
            };
            return result;
        }
    }
}
