/*
 * Builds the "Cash Flows" report section: an economics summary table, then the nominal cash flow
 * split into tables of at most ten years each. GetSection yields one section whose blocks come
 * lazily from GetCashFlow. GetCashFlow reads the first result problem's economics parameters and
 * the proposed system's detailed cash flow from the report context. Each cash flow table is
 * preceded by a small spacer paragraph, and has a year header row plus one row per distinct
 * component. Its cells are looked up by component and year; negative amounts appear in red
 * parentheses, and pairs with no entry show zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using RalbeTro.Controls.Reporting.Utils;
using BelviNia.Model;
using BelviNia.Model.Results;
using Telerik.Windows.Documents.Model;
using Telerik.Windows.Documents.Layout;

namespace RalbeTro.Controls.Reporting.SectionDesign.Client
{
    public class ClientCashFlowSection : ReportSection
    {
        public ClientCashFlowSection(ReportContext context) : base(context)
        {
        }

        public override IEnumerable<Section> GetSection(ReportContext context)
        {
            yield return DocumentUtils.MakeSection(null, GetCashFlow(context), context, true, new ReportTemplates.ClientHeaderData { SectionName = "Cash Flows" });
        }

        /// <summary>
        /// Always true, so this section is offered whatever result or problem is passed in.
        /// </summary>
        public override bool IncludedAndCheckedInReport(ResultModel result, SolviVelblem problem)
        {
            return true;
        }

        public override string Name { get { return @"Cashflow Section"; } }

        IEnumerable<Block> GetCashFlow(ReportContext context)
        {
            yield return EconomicsSummaryTable(context);
            // Each cash flow table gets a 6 pt blank paragraph before it, which separates it from
            // the table above; the economics table gets none.
            foreach (var cft in ProposedCashFlowTable(context.ProposedSystemResults.DetailedResults.CashFlow, context.Template.DocumentStyle))
            {
                var p = new Paragraph();

                p.Inlines.Add(new Span(" ")
                {
                    FontSize = Unit.PointToDip(6)
                });

                yield return p;

                yield return cft;
            }
        }

        static Table EconomicsSummaryTable(ReportContext context)
        {
            // Only the first result problem's economics is read, and only the first entry of each
            // sensitivity list below; indexing [0] throws if any of these lists is empty.
            var economics = context.ProposedSystemResults.DetailedResults.ResultProblems[0].SimulationParameters.Economics;

            var projectLifetime = economics.ProjectLifetimeSensitivity[0];
            var discountRate = economics.InterestRateSensitivity[0];
            var inflationRate = economics.InflationRateSensitivity[0];
            // Rates are in percent: real = 100·(nominal − inflation)/(100 + inflation); e.g.
            // discount 8 and inflation 2 give 600/102 ≈ 5.9%.
            var realInterestRate = ((100 * (discountRate - inflationRate)) / (100 + inflationRate));

            var table = new Table();
            // Two rows of four cells, each row holding two label/value pairs with centered labels
            // and left-aligned values.
            table.Rows.Add(new TableRow
            {
                Cells =
                {
                    MakeEconomicsTextCell("Project Lifetime", alignment: RadTextAlignment.Center),
                    MakeEconomicsTextCell($"{projectLifetime:N0} years", alignment: RadTextAlignment.Left),

                    MakeEconomicsTextCell("Expected Inflation Rate", alignment: RadTextAlignment.Center),
                    MakeEconomicsTextCell($"{inflationRate:N1}%", alignment: RadTextAlignment.Left),
                }
            });


            table.Rows.Add(new TableRow
            {
                Cells =
                {
                    MakeEconomicsTextCell("Nominal Discount Rate", alignment: RadTextAlignment.Center),
                    MakeEconomicsTextCell($"{discountRate:N1}%", alignment: RadTextAlignment.Left),

                    MakeEconomicsTextCell("Real Interest Rate", alignment: RadTextAlignment.Center),
                    MakeEconomicsTextCell($"{realInterestRate:N1}%", alignment: RadTextAlignment.Left),
                }
            });


            return table;
        }

        /// <summary>
        /// Same cell shape as the cash flow cells, but with 10 pt text, padding 5 and a
        /// caller-chosen alignment.
        /// </summary>
        static TableCell MakeEconomicsTextCell(string text, Color color = default(Color), RadTextAlignment alignment = RadTextAlignment.Center)
        {
            var result = new TableCell
            {
                Blocks =
                {
                    new Paragraph
                    {
                        Inlines =
                        {
                            new Span(text)
                            {
                                FontSize = Unit.PointToDip(10)
                            }
                        }
                    }
                },
                Background = color,
                TextAlignment = alignment,
                Padding = new Padding(5),
            };
            return result;
        }

        static IEnumerable<Block> ProposedCashFlowTable(CashFlow cashflow, DocumentStyleInfo style)
        {
            var headColor = Color.FromRgb(200, 207, 214);
            var colColors = new List<Color>
            {
                Color.FromRgb(219, 227, 227),
                Color.FromRgb(249, 250, 251),
            };

            // Splits N years into blocks of ten: j runs while j·10 < N, so N = 25 gives j = 0, 1,
            // 2 covering years 1–10, 11–20 and 21–25; N of zero or less yields no tables.
            for (var j = 0; j * 10 < cashflow.N; j++)
            {
                var yearStart = j * 10 + 1;
                // The last block may be short: for N = 25 and j = 2, yearStart is 21 and count is
                // min(10, 5) = 5.
                var count = Math.Min(10, cashflow.N - yearStart + 1);

                var rv = new Table { CellPadding = new Padding(2) };
                // ReSharper disable UseObjectOrCollectionInitializer
                rv.AddRow(new TableRow { Cells = { MakeCashFlowTextCell("Year", headColor) } });
                // Year yearStart+i has the same parity as i+1 because yearStart = 10j+1, so these
                // header shades match the data cells below, which are shaded by year % 2.
                rv.Rows.Last.Cells.AddRange(Enumerable.Range(0, count).Select(i => MakeCashFlowTextCell((yearStart + i).ToString(), colColors[(i + 1) % colColors.Count])));
                // Every block repeats all components, even those with no entries in its years, so
                // all tables have the same rows.
                foreach (var row in cashflow.Nominal.Select(e => e.Component).Distinct().ToList())
                {
                    // The row label is the component string itself, on the header background.
                    rv.AddRow(new TableRow { Cells = { MakeCashFlowTextCell(row, headColor) } });
                    rv.Rows.Last.Cells.AddRange(Enumerable.Range(yearStart, count).Select(year => GetCellForCashFlowItem(row, year, cashflow, colColors)));
                }
                // ReSharper restore UseObjectOrCollectionInitializer
                rv.SetGridColumnWidth(0, new TableWidthUnit(TableWidthUnitType.Fixed, Unit.InchToDip(1.3)));
                // Column 0 holds the labels at 1.3 in; year columns 1..count are 0.5 in each.
                Enumerable.Range(1, count).ForEach(i => rv.SetGridColumnWidth(i, new TableWidthUnit(TableWidthUnitType.Fixed, Unit.InchToDip(0.5))));
                rv.StyleName = style.TableStyleName;
                yield return rv;
            }
        }

        static TableCell MakeCashFlowTextCell(string text, Color color = default(Color))
        {
            var result = new TableCell
            {
                Blocks =
                {
                    new Paragraph
                    {
                        Inlines =
                        {
                            new Span(text)
                            {
                                FontSize = Unit.PointToDip(7)
                            }
                        }
                    }
                },
                Background = color,
                Padding = new Padding(2),
                TextAlignment = RadTextAlignment.Center,
            };
            return result;
        }

        static TableCell GetCellForCashFlowItem(string component, int year, CashFlow cashflow, List<Color> colColors)
        {
            // Takes the first entry matching both component and year, or 0 if there is none; this
            // is a linear scan of Nominal for every cell.
            var value = cashflow.Nominal.FirstOrDefault(cfi => cfi.Component == component && cfi.Year == year)?.Value ?? 0;
            // The absolute value is formatted and the sign is shown separately: −1500 becomes "("
            // + PlainCost(1500) + ")" in red, while zero counts as non-negative and is black.
            var valueString = TableUtils.PlainCost(Math.Abs(value));
            var result = new TableCell
            {
                Background = colColors[year % colColors.Count],
                Blocks =
                {
                    new Paragraph
                    {
                        Inlines =
                        {
                            new Span(value >= 0 ? valueString : $"({valueString})")
                            {
                                ForeColor = value >= 0 ? Colors.Black : Colors.Red,
                                FontSize = Unit.PointToDip(7)
                            }
                        }
                    }
                },
                TextAlignment = RadTextAlignment.Center,
                Padding = new Padding(2),
            };
            return result;
        }
    }
}
