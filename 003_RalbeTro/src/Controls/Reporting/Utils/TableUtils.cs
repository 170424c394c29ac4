/*
 * Builds Telerik document tables and cells for reports from model and result objects. The small
 * cell builders are the base of the file: PlainTextCell and the MakeCell family. Number and cost
 * text goes through HomerNumberFormatter with the "N3" or "C3" format strings. The table builders
 * combine these cells into rows and set the table's style name from DocumentStyleInfo. The
 * component helpers lay rows out on a six-column grid in which a white filler cell often comes
 * first, and StampRows and AddBottomBorder rely on that cell order. No state is shared: each call
 * builds new cells, rows and tables.
 */
using RalbeTro.Controls.Reporting.SectionDesign;
using RalbeTro.Controls.Results;
using BelviNia.Model;
using BelviNia.Model.Results;
using BelviNia.Utils;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Media;
using Telerik.Windows.Documents.Layout;
using Telerik.Windows.Documents.Model;
using Telerik.Windows.Documents.Model.Styles;

namespace RalbeTro.Controls.Reporting.Utils
{
    /// <summary>
    /// Static helpers that return new Telerik document objects; none of them keeps a reference to
    /// what it creates, so each result belongs to the caller.
    /// </summary>
    public static class TableUtils
    {
        /// <summary>
        /// Wraps text in one paragraph in a vertically centred cell. Null or empty text becomes a
        /// single space, so the paragraph always holds a span.
        /// </summary>
        public static TableCell PlainTextCell(string text, StyleDefinition style = null)
        {
            var cell = new TableCell();

            var paragraph = new Paragraph();
            paragraph.Inlines.Add(string.IsNullOrEmpty(text) ? new Span(" ") : new Span(text));
            // A null style leaves the paragraph's own default style in place instead of clearing
            // it.
            paragraph.Style = style ?? paragraph.Style;

            cell.Blocks.Add(paragraph);
            cell.VerticalAlignment = Telerik.Windows.Documents.Layout.RadVerticalAlignment.Center;

            return cell;
        }


        /// <summary>
        /// Same as PlainTextCell, but non-empty text is set semi-bold. The blank placeholder span
        /// stays at normal weight.
        /// </summary>
        public static TableCell TableHeaderTextCell(string text, StyleDefinition style = null)
        {
            var cell = new TableCell();

            var paragraph = new Paragraph();
            paragraph.Inlines.Add(!string.IsNullOrEmpty(text) ? new Span(text) { FontWeight = System.Windows.FontWeights.SemiBold } : new Span(" "));
            paragraph.Style = style ?? paragraph.Style;

            cell.Blocks.Add(paragraph);
            cell.VerticalAlignment = Telerik.Windows.Documents.Layout.RadVerticalAlignment.Center;

            return cell;
        }

        /// <summary>
        /// Formats through PlainNumber, so a null value gives a cell showing one space, not an
        /// empty paragraph.
        /// </summary>
        public static TableCell PlainNumberCell(decimal? value, StyleDefinition style = null)
        {
            return PlainTextCell(PlainNumber(value), style);
        }
        /// <summary>
        /// Converts float to decimal before formatting. The explicit conversion throws
        /// OverflowException for NaN, infinity or values outside the decimal range.
        /// </summary>
        public static TableCell PlainNumberCell(float? value, StyleDefinition style = null)
        {
            return PlainNumberCell(value.HasValue ? (decimal?)value.Value : null, style);
        }
        /// <summary>
        /// Same path as the float overload; a double outside the decimal range, NaN or infinity
        /// throws on the decimal cast.
        /// </summary>
        public static TableCell PlainNumberCell(double? value, StyleDefinition style = null)
        {
            return PlainNumberCell(value.HasValue ? (decimal?)value.Value : null, style);
        }

        /// <summary>
        /// Gives "" for null and otherwise "N3" text from HomerNumberFormatter. The empty string is
        /// what PlainTextCell later turns into a space.
        /// </summary>
        public static string PlainNumber(decimal? value)
        {
            return value != null
                ? string.Format(new HomerNumberFormatter(), @"{0:N3}", value)
                : "";
        }
        /// <summary>
        /// Converts float to decimal and uses the decimal overload, so both types format the same
        /// way.
        /// </summary>
        public static string PlainNumber(float? value)
        {
            return PlainNumber(value.HasValue ? (decimal?)value.Value : null);
        }
        
        /// <summary>
        /// Cost counterpart of PlainNumberCell: null gives a blank cell, a value gives "C3" text.
        /// </summary>
        public static TableCell PlainCostCell(decimal? cost, StyleDefinition style = null)
        {
            return PlainTextCell(PlainCost(cost), style);
        }
        public static TableCell PlainCostCell(float? cost, StyleDefinition style = null)
        {
            return PlainCostCell(cost.HasValue ? (decimal?)cost.Value : null, style);
        }

        /// <summary>
        /// Like PlainNumber, but with the currency format "C3"; null gives "".
        /// </summary>
        public static string PlainCost(decimal? cost)
        {
            return cost != null
                ? string.Format(new HomerNumberFormatter(), @"{0:C3}", cost)
                : "";
        }
        public static string PlainCost(float? cost)
        {
            return PlainCost(cost.HasValue ? (decimal?)cost.Value : null);
        }

        /// <summary>
        /// Builds a three-column table: the given header row first, then one row per item with
        /// name, formatted value and either units or the second formatted value. Column widths are
        /// given in percent.
        /// </summary>
        public static Table SimpleTable(IEnumerable<SimpleInfo> items, TableRow headerRow, DocumentStyleInfo style = null, List<double> columnWidthsPercent = null, bool useValue2 = false, bool drawTopBorder = false)
        {
            var table = new Table();

            table.Rows.Add(headerRow);
            // A rule above the header row when asked for; the table style draws the other lines.
            if (drawTopBorder)
                foreach (var cell in headerRow.Cells)
                    cell.Borders = cell.Borders.SetTop(new Border(1, BorderStyle.Single, System.Windows.Media.Colors.Black));

            foreach (var item in items)
            {
                var row = new TableRow();
                // Each data row always has three cells, whatever number of cells the header row
                // has.
                row.Cells.Add(PlainTextCell(item.Name, style?.TableTextStyle));
                row.Cells.Add(PlainTextCell(item.FormattedValue, style?.TableTextStyle));
                // With useValue2 the third column shows FormattedValue2 in place of the item's
                // units.
                row.Cells.Add(PlainTextCell(useValue2 ? item.FormattedValue2 : item.Units, style?.TableTextStyle));
                table.Rows.Add(row);
            }

            table.StyleName = style?.TableStyleName;

            // Widths are applied only up to the smaller of the list length and the header's cell
            // count. For example, four widths over a three-cell header set columns 0 to 2 and
            // ignore the fourth.
            if (columnWidthsPercent != null)
                for (var i = 0; i < Math.Min(columnWidthsPercent.Count, table.Rows.First.Cells.Count); i++)
                    table.SetGridColumnWidth(i, new TableWidthUnit(TableWidthUnitType.Percent, columnWidthsPercent[i]));

            return table;
        }


        /// <summary>
        /// Three-cell row built with PlainTextCell, so header text here is not bold. Null or empty
        /// labels show as a space.
        /// </summary>
        public static TableRow HeaderRow(string first, string second, string third, DocumentStyleInfo style = null)
        {
            var row = new TableRow();
            row.Cells.Add(PlainTextCell(first, style?.TableTextStyle));
            row.Cells.Add(PlainTextCell(second, style?.TableTextStyle));
            row.Cells.Add(PlainTextCell(third, style?.TableTextStyle));
            return row;
        }

        /// <summary>
        /// Seven-column monthly grid table. The order of the cells added per item must match the
        /// order of the header labels above.
        /// </summary>
        public static Table GridUseTable(IList<GridUse> items, DocumentStyleInfo style = null)
        {
            var table = new Table();

            var headerRow = new TableRow();
            headerRow.Cells.Add(PlainTextCell("Month", style?.TableTextStyle));
            headerRow.Cells.Add(PlainTextCell("Energy Purchased (kWh)", style?.TableTextStyle));
            headerRow.Cells.Add(PlainTextCell("Energy Sold (kWh)", style?.TableTextStyle));
            headerRow.Cells.Add(PlainTextCell("Net Energy Purchased (kWh)", style?.TableTextStyle));
            headerRow.Cells.Add(PlainTextCell("Peak Demand (kW)", style?.TableTextStyle));
            headerRow.Cells.Add(PlainTextCell("Energy Charge", style?.TableTextStyle));
            headerRow.Cells.Add(PlainTextCell("Demand Charge", style?.TableTextStyle));
            table.Rows.Add(headerRow);

            foreach (var item in items)
            {
                var row = new TableRow();
                row.Cells.Add(PlainTextCell(item.Month, style?.TableTextStyle));
                // Energy and demand columns go through the number formatter, while the two charge
                // columns below go through the cost formatter.
                row.Cells.Add(PlainNumberCell(item.EnergyPurchased.Value, style?.TableTextStyle));
                row.Cells.Add(PlainNumberCell(item.EnergySold.Value, style?.TableTextStyle));
                row.Cells.Add(PlainNumberCell(item.NetEnergyPurchased.Value, style?.TableTextStyle));
                row.Cells.Add(PlainNumberCell(item.PeakDemand.Value, style?.TableTextStyle));
                row.Cells.Add(PlainCostCell(item.EnergyCharge.Value, style?.TableTextStyle));
                row.Cells.Add(PlainCostCell(item.DemandCharge.Value, style?.TableTextStyle));
                table.Rows.Add(row);
            }

            table.StyleName = style?.TableStyleName;

            return table;


        }

        /// <summary>
        /// Two-column summary table. The first row ("Charge Type" / "Amount") acts as the header,
        /// and the following rows pair each charge label with its total.
        /// </summary>
        public static Table UtilitySummaryTable(ResultUtility.Summary item, DocumentStyleInfo style = null)
        {
            var table = new Table();

            // Row labels; their index must match the amount at the same index in secondCells.
            var firstCells = new List<TableCell>
            {
                PlainTextCell("Charge Type", style?.BigTableTextStyle),
                PlainTextCell("Consumption Charge", style?.BigTableTextStyle),
                PlainTextCell("Demand Charge", style?.BigTableTextStyle),
                PlainTextCell("Demand Response Credit", style?.BigTableTextStyle),
                PlainTextCell("Fixed Rate", style?.BigTableTextStyle),
                PlainTextCell("Minimum Rate", style?.BigTableTextStyle),
                PlainTextCell("Total", style?.BigTableTextStyle),
            };
            // Amounts in the same order as the labels. Both lists hold seven cells, which gives
            // seven rows.
            var secondCells = new List<TableCell>
            {
                PlainTextCell("Amount", style?.BigTableTextStyle),
                PlainCostCell(item.TotalConsumptionCharge, style?.BigTableTextStyle),
                PlainCostCell(item.TotalDemandCharge, style?.BigTableTextStyle),
                PlainCostCell(item.TotalDemandResponseCredit, style?.BigTableTextStyle),
                PlainCostCell(item.TotalFixedRate, style?.BigTableTextStyle),
                PlainCostCell(item.TotalMinimumRate, style?.BigTableTextStyle),
                PlainCostCell(item.TotalCost, style?.BigTableTextStyle),
            };

            // Pairs the lists by index. The loop count comes from firstCells, so a shorter
            // secondCells would throw ArgumentOutOfRangeException.
            for (var index = 0; index < firstCells.Count; index++)
            {
                var row = new TableRow();
                row.Cells.Add(firstCells[index]);
                row.Cells.Add(secondCells[index]);
                table.AddRow(row);
            }

            table.StyleName = style?.TableStyleName;

            return table;
        }

        /// <summary>
        /// Three-column comparison of two tariff summaries. Note the column order: current is the
        /// first value column and proposed the second, although proposedTariff is the first
        /// parameter.
        /// </summary>
        public static Table UtilitySummaryTableComparison(ResultUtility.Summary proposedTariff, ResultUtility.Summary currenttariff, DocumentStyleInfo style = null)
        {
            var table = new Table();

            var headerRow = new TableRow();
            // Header row plus six charge rows. Labels use BigTableTextStyle and the values use
            // TableTextStyle.
            headerRow.Cells.Add(PlainTextCell("Rate Group", style?.TableTextStyle));
            headerRow.Cells.Add(PlainTextCell("Current System", style?.TableTextStyle));
            headerRow.Cells.Add(PlainTextCell("Proposed System", style?.TableTextStyle));
            table.Rows.Add(headerRow);

            var consumptionRow = new TableRow();
            consumptionRow.Cells.Add(PlainTextCell("Consumption Charge", style?.BigTableTextStyle));
            // Values are formatted inline with "C3" rather than through PlainCost, so the
            // null-to-blank rule of PlainCost does not apply here.
            consumptionRow.Cells.Add(PlainTextCell(
                string.Format(new HomerNumberFormatter(), @"{0:C3}", currenttariff.TotalConsumptionCharge),
                style?.TableTextStyle));
            consumptionRow.Cells.Add(PlainTextCell(
                string.Format(new HomerNumberFormatter(), @"{0:C3}", proposedTariff.TotalConsumptionCharge),
                style?.TableTextStyle));
            table.Rows.Add(consumptionRow);

            var demandRow = new TableRow();
            demandRow.Cells.Add(PlainTextCell("Demand Charge", style?.BigTableTextStyle));
            demandRow.Cells.Add(PlainTextCell(
                string.Format(new HomerNumberFormatter(), @"{0:C3}", currenttariff.TotalDemandCharge),
                style?.TableTextStyle));
            demandRow.Cells.Add(PlainTextCell(
                string.Format(new HomerNumberFormatter(), @"{0:C3}", proposedTariff.TotalDemandCharge),
                style?.TableTextStyle));
            table.Rows.Add(demandRow);

            var demandResponseRow = new TableRow();
            demandResponseRow.Cells.Add(PlainTextCell("Demand Response", style?.BigTableTextStyle));
            demandResponseRow.Cells.Add(PlainTextCell(
                string.Format(new HomerNumberFormatter(), @"{0:C3}", currenttariff.TotalDemandResponseCredit),
                style?.TableTextStyle));
            demandResponseRow.Cells.Add(PlainTextCell(
                string.Format(new HomerNumberFormatter(), @"{0:C3}", proposedTariff.TotalDemandResponseCredit),
                style?.TableTextStyle));
            table.Rows.Add(demandResponseRow);

            var fixedRow = new TableRow();
            fixedRow.Cells.Add(PlainTextCell("Fixed Rate", style?.BigTableTextStyle));
            fixedRow.Cells.Add(PlainTextCell(
                string.Format(new HomerNumberFormatter(), @"{0:C3}", currenttariff.TotalFixedRate),
                style?.TableTextStyle));
            fixedRow.Cells.Add(PlainTextCell(
                string.Format(new HomerNumberFormatter(), @"{0:C3}", proposedTariff.TotalFixedRate),
                style?.TableTextStyle));
            table.Rows.Add(fixedRow);

            var minimumRow = new TableRow();
            minimumRow.Cells.Add(PlainTextCell("Minimum Rate", style?.BigTableTextStyle));
            minimumRow.Cells.Add(PlainTextCell(
                string.Format(new HomerNumberFormatter(), @"{0:C3}", currenttariff.TotalMinimumRate),
                style?.TableTextStyle));
            minimumRow.Cells.Add(PlainTextCell(
                string.Format(new HomerNumberFormatter(), @"{0:C3}", proposedTariff.TotalMinimumRate),
                style?.TableTextStyle));
            table.Rows.Add(minimumRow);

            // Taxes row, laid out the same way as the rows above: current value, then proposed
            // value.
            var taxesRow = new TableRow();
            taxesRow.Cells.Add(PlainTextCell("Taxes ", style?.BigTableTextStyle));
            taxesRow.Cells.Add(PlainTextCell(String.Format(new HomerNumberFormatter(), @"{0:C3}", currenttariff.TotalTaxes), style?.TableTextStyle));
            taxesRow.Cells.Add(PlainTextCell(String.Format(new HomerNumberFormatter(), @"{0:C3}", proposedTariff.TotalTaxes), style?.TableTextStyle));
            table.Rows.Add(taxesRow);

            table.StyleName = style?.TableStyleName;

            return table;
        }

        /// <summary>
        /// Six-column itemised charge table with one row per item whose cost reaches the display
        /// threshold.
        /// </summary>
        public static Table UtilityDetailTable(IList<ResultUtility.Item> items, DocumentStyleInfo style = null)
        {
            var table = new Table();

            var headerRow = new TableRow();
            headerRow.Cells.Add(PlainTextCell("Rate Group", style?.BigTableTextStyle));
            headerRow.Cells.Add(PlainTextCell("Rate Name", style?.BigTableTextStyle));
            headerRow.Cells.Add(PlainTextCell("Amount", style?.BigTableTextStyle));
            headerRow.Cells.Add(PlainTextCell("Cost", style?.BigTableTextStyle));
            headerRow.Cells.Add(PlainTextCell("Charge Type", style?.BigTableTextStyle));
            headerRow.Cells.Add(PlainTextCell("Charge Class", style?.BigTableTextStyle));
            table.Rows.Add(headerRow);

            foreach (var item in items)
            {
                // Only items costing at least 0.001 are listed. Zero, negative (credit) and
                // sub-threshold costs such as 0.0004 are left out, while the header row is always
                // present.
                if (item.Cost >= 0.001m)
                {
                    var row = new TableRow();
                    row.Cells.Add(PlainTextCell(item.RateGroupName, style?.BigTableTextStyle));
                    row.Cells.Add(PlainTextCell(item.RateName, style?.BigTableTextStyle));
                    row.Cells.Add(PlainCostCell(item.RateAmount, style?.BigTableTextStyle));
                    row.Cells.Add(PlainCostCell(item.Cost, style?.BigTableTextStyle));
                    // Charge type and class are shown through ToString, so enum values appear by
                    // their member names.
                    row.Cells.Add(PlainTextCell(item.ChargeType.ToString(), style?.BigTableTextStyle));
                    row.Cells.Add(PlainTextCell(item.ChargeClass.ToString(), style?.BigTableTextStyle));
                    table.Rows.Add(row);
                }
            }

            table.StyleName = style?.TableStyleName;
            return table;
        }

        /// <summary>
        /// Builds one sample table per public field of RadDocumentDefaultStyles, all with the same
        /// four made-up rows, so each style can be compared side by side.
        /// </summary>
        public static IEnumerable<Table> GenerateStyleSamples(DocumentStyleInfo style)
        {
            var tables = new List<Table>();

            // GetFields returns public fields only. Each one is read with GetValue(null) below,
            // which works only for static fields.
            foreach (var styleField in typeof(RadDocumentDefaultStyles).GetFields())
            {
                // The header row shows the field name in its second cell, making each sample
                // self-labelling.
                var table = SimpleTable(new List<SimpleInfo>
                    {
                        new SimpleInfo("My variable 1", 123, "units"),
                        new SimpleInfo("My variable Two", 345, "ea."),
                        new SimpleInfo("My variable III", 3.1415M, "kW"),
                        new SimpleInfo("My variable D", 42, "T"),
                    },
                    HeaderRow("Style name", styleField.Name, " ", style), style);

                // Overrides the style name that SimpleTable took from style.TableStyleName, so
                // each sample shows its own style.
                table.StyleName = styleField.GetValue(null).ToString();

                tables.Add(table);
            }

            return tables;
        }


        /// <summary>
        /// Two-column comparison of a base case and a proposed case, one metric per row. Unlike the
        /// builders above, style must not be null here because its members are read directly.
        /// </summary>
        public static Block CompareEconomicsTable(OptimizationCase baseCase, OptimizationCase currentCase, DocumentStyleInfo style)
        {
            var table = new Table();
            var tableProps = style.BigTableTextStyle;

            //// 1
            table.AddRow(MakeRow(new[] { "", "Base System", "Proposed System" }, tableProps));

            //// 2
            table.AddRow(MakeRow(new[] { "Net Present Cost", PlainCost(baseCase.ResultSummary.NetPresentCost), PlainCost(currentCase.ResultSummary.NetPresentCost) }, tableProps));

            //// 3
            table.AddRow(MakeRow(new[] { "CAPEX", PlainCost(baseCase.ResultSummary.CapitalCost), PlainCost(currentCase.ResultSummary.CapitalCost) }, tableProps));

            //// 4
            table.AddRow(MakeRow(new[] { "OPEX", PlainCost(baseCase.ResultSummary.OperatingCost), PlainCost(currentCase.ResultSummary.OperatingCost) }, tableProps));

            //// 5
            if (baseCase.Result.Utility?.Results != null && !baseCase.Result.Utility.Results.IsEmpty())
            {
                // The proposed side uses null-conditional access, so a proposed case without
                // utility results gets a blank cell (PlainCost(null) gives "") rather than an
                // exception.
                table.AddRow(MakeRow(new[] { "Annual Demand Charge", PlainCost(baseCase.Result.Utility.Results[0].Summary.TotalDemandCharge), PlainCost(currentCase.Result.Utility?.Results?.FirstOrDefault()?.Summary.TotalDemandCharge) }, tableProps));

                table.AddRow(MakeRow(new[] { "Annual Energy Charge", PlainCost(baseCase.Result.Utility.Results[0].Summary.TotalConsumptionCharge), PlainCost(currentCase.Result.Utility?.Results?.FirstOrDefault()?.Summary.TotalConsumptionCharge)}, tableProps));
            }

            //// 6
            table.AddRow(MakeRow(new[] { "LCOE (per kWh)", PlainCost(baseCase.ResultSummary.CostOfEnergy), PlainCost(currentCase.ResultSummary.CostOfEnergy) }, tableProps));

            //// 7
            table.AddRow(MakeRow(new[] { "CO2 Emitted (kg/yr)", PlainNumber(baseCase.ResultSummary.Co2), PlainNumber(currentCase.ResultSummary.Co2) }, tableProps));

            //// 8
            table.AddRow(MakeRow(new[] { "Fuel Consumption (L/yr)", PlainNumber(baseCase.ResultSummary.TotalFuel), PlainNumber(currentCase.ResultSummary.TotalFuel) }, tableProps));


            table.StyleName = style.TableStyleName;
            return table;
        }

        /// <summary>
        /// Monthly bill table laid out with months as columns. Grid purchase and sale series are
        /// looked up by column name, and a missing column is passed on as null.
        /// </summary>
        public static Block MonthlyUtilityBillTable(OptimizationCase oc, ReportContext context, DocumentStyleInfo style)
        {
            var timeSeriesData = oc.GetTimeSeries(context.Homer.CalculatedProblem, ObvoMex.Model.LibraryServiceExtensions.ExtensionLibraryPathResolver);
            TimeSeriesColumn gridConsumptionColumn = null;
            TimeSeriesColumn gridSalesColumn = null;
            if (timeSeriesData.Columns.ContainsKey("Grid Purchases"))
            {
                gridConsumptionColumn = timeSeriesData.Columns["Grid Purchases"];
            }

            if (timeSeriesData.Columns.ContainsKey("Grid Sales"))
            {
                gridSalesColumn = timeSeriesData.Columns["Grid Sales"];
            }
            // Monthly rows are built from the complex grid result and the two columns found above,
            // either of which may be null.
            var monthlyData = oc.Result.ComplexGrid.GetResultUtilityMonthlyDataRows(gridConsumptionColumn, gridSalesColumn);

            // AbbreviatedMonthNames has 13 entries; the 13th slot is set to "Ann." so the header
            // ends with an annual column.
            var rootMonthNames = DateTimeFormatInfo.CurrentInfo.AbbreviatedMonthNames;
            rootMonthNames[12] = "Ann.";

            var tableProps = style.BigTableTextStyle;

            var table = new Table();

            // The header gets an empty corner cell plus the 13 names. Data rows line up with it
            // only if monthlyData gives one row per header slot.
            table.AddRow(MakeRowWithTitle("", rootMonthNames, tableProps));

            // Missing values are shown as zero (?? 0m) rather than as blank cells, unlike
            // PlainCost(null). Each of the eight rows enumerates monthlyData again.
            table.AddRow(MakeRowWithTitle("Energy Charge", monthlyData.Select(r => PlainCostCell(r.EnergyCharge ?? 0m, tableProps)), tableProps));
            table.AddRow(MakeRowWithTitle("Energy Purchased", monthlyData.Select(r => PlainNumberCell(r.EnergyPurchased ?? 0m, tableProps)), tableProps));
            table.AddRow(MakeRowWithTitle("Energy Sold", monthlyData.Select(r => PlainNumberCell(r.EnergySold ?? 0m, tableProps)), tableProps));
            table.AddRow(MakeRowWithTitle("Demand Charge", monthlyData.Select(r => PlainCostCell(r.DemandCharge ?? 0m, tableProps)), tableProps));
            table.AddRow(MakeRowWithTitle("Peak Load", monthlyData.Select(r => PlainNumberCell(r.PeakLoad ?? 0m, tableProps)), tableProps));
            table.AddRow(MakeRowWithTitle("Fixed Charge", monthlyData.Select(r => PlainCostCell(r.FixedCharge ?? 0m, tableProps)), tableProps));
            table.AddRow(MakeRowWithTitle("Taxes", monthlyData.Select(r => PlainCostCell(r.Taxes ?? 0m, tableProps)), tableProps));
            table.AddRow(MakeRowWithTitle("Total", monthlyData.Select(r => PlainCostCell(r.Total ?? 0m, tableProps)), tableProps));

            table.StyleName = style.TableStyleName;
            return table;
        }

        /// <summary>
        /// Monthly bill table laid out with months as rows, built from
        /// UtilityMonthlySummaryViewModel. Note the parameter order (context first), which differs
        /// from MonthlyUtilityBillTable.
        /// </summary>
        public static Table MonthlyUtilityBillTable2(ReportContext context, OptimizationCase oc, DocumentStyleInfo style)
        {
            var timeSeriesData = oc.GetTimeSeries(context.Homer.CalculatedProblem, ObvoMex.Model.LibraryServiceExtensions.ExtensionLibraryPathResolver);
            // The view model receives the grid result, the time series, its year and the case's
            // demand limits, and it decides whether demand limit columns exist.
            var vm = new RalbeTro.Controls.Design.UtilityDesign.UtilityMonthlySummaryViewModel(oc.Result.ComplexGrid, timeSeriesData, timeSeriesData.Year, oc.ResultSummary.DemandLimits);

            var tableProps = style.BigTableTextStyle;

            // The header has five fixed leading columns, then up to two demand limit columns, then
            // six charge columns, so 11 to 13 columns in all.
            var headers = new List<string>() { "Month", "Energy Purchased (kWh)", "Energy Sold (kWh)", "Net Energy Purchased (kWh)", "Peak Load (kW)" };
            // The demand limit columns are added under the same HasDemandLimit flags as the data
            // cells below; keeping both checks the same keeps rows and header the same width.
            if (vm.HasDemandLimit)
            {
                headers.Add("Demand Limit (kW)");
            }
            if (vm.HasDemandLimit2)
            {
                headers.Add("Demand Limit 2 (kW)");
            }
            headers.AddRange(new[] { "Energy Charge", "Demand Charge", "Fixed Charge", "Minimum Charge", "Taxes", "Total" });

            var table = new Table();

            table.AddRow(MakeRow(headers, tableProps));
            foreach (var summary in vm.ResultUtilityMonthlySummaryData)
            {
                var items = new List<string>()
                {
                    summary.Month,
                    PlainNumber(summary.EnergyPurchased),
                    PlainNumber(summary.EnergySold),
                    PlainNumber(summary.NetEnergyPurchased),
                    PlainNumber(summary.PeakLoad)
                };
                // Inserted at the same position as the header's limit columns: after Peak Load and
                // before Energy Charge.
                if (vm.HasDemandLimit)
                {
                    items.Add(PlainNumber(summary.DemandLimit));
                }
                if (vm.HasDemandLimit2)
                {
                    items.Add(PlainNumber(summary.DemandLimit2));
                }
                items.AddRange(new[]
                {
                    PlainCost(summary.EnergyCharge),
                    PlainCost(summary.DemandCharge),
                    PlainCost(summary.FixedCharge),
                    PlainCost(summary.MinimumCharge),
                    PlainCost(summary.Taxes),
                    PlainCost(summary.Total),
                });

                table.AddRow(MakeRow(items, tableProps));
            }

            table.StyleName = style.TableStyleName;
            return table;
        }

        /// <summary>
        /// Turns a sequence into a row. TableCell items are added as they are, and anything else is
        /// turned into text with ToString and put in a PlainTextCell. A null item would throw on
        /// ToString.
        /// </summary>
        private static TableRow MakeRow(IEnumerable<object> items, StyleDefinition style = null)
        {
            var row = new TableRow();

            foreach (var item in items)
            {
                if (item is TableCell cell)
                {
                    row.Cells.Add(cell);
                }
                else
                {
                    var cell2 = PlainTextCell(item.ToString(), style);
                    row.Cells.Add(cell2);
                }
            }

            return row;
        }

        /// <summary>
        /// Like MakeRow, but with a leading title cell. It accepts both ready-made cells and
        /// strings, so MonthlyUtilityBillTable can mix formatted cells with the plain month header.
        /// </summary>
        private static TableRow MakeRowWithTitle(string title, IEnumerable<object> items, StyleDefinition style = null)
        {
            var row = new TableRow();

            row.Cells.Add(PlainTextCell(title, style));

            foreach (var item in items)
            {
                if (item is TableCell cell)
                {
                    row.Cells.Add(cell);
                }
                else
                {
                    row.Cells.Add(PlainTextCell(item.ToString(), style));
                }
            }

            return row;
        }

        /// <summary>
        /// Six-cell component row: a white filler, the name, the value rounded to a whole number,
        /// then three filler cells in the row colour.
        /// </summary>
        public static TableRow CreateComponentTableRowEmptyCell(SimpleInfo simpleInfo, Color color, StyleDefinition styleDefinition)
        {
            var row = new TableRow();
            row.Cells.Add(MakeEmptyCell(Colors.White));
            row.Cells.Add(MakeCell(simpleInfo.Name, color, styleDefinition));
            // Math.Round on decimal rounds midpoints to even, so 2.5 shows as 2 and 3.5 as 4.
            row.Cells.Add(MakeCell(Math.Round(simpleInfo.Value), simpleInfo.Units, simpleInfo.IsCurrency, color, styleDefinition));
            row.Cells.Add(MakeEmptyCell(color));
            row.Cells.Add(MakeEmptyCell(color));
            row.Cells.Add(MakeEmptyCell(color));
            return row;
        }
        /// <summary>
        /// Component row with a name and value pair per item after a white filler. One coloured
        /// filler follows only the first pair, so two items give 1 + 2 + 1 + 2 = 6 cells, matching
        /// the six-column title.
        /// </summary>
        public static TableRow CreateComponentTableRow(List<SimpleInfo> componentRowList, Color color, StyleDefinition styleDefinition)
        {
            var row = new TableRow();
            row.Cells.Add(MakeEmptyCell(Colors.White));
            int i = 0;
            foreach (var info in componentRowList)
            {
                row.Cells.Add(MakeCell(info.Name, color, styleDefinition));
                // Truncates to two decimals toward zero. For example, 12.349 becomes 1234.9, then
                // 1234, then 12.34, and -1.239 becomes -1.23.
                row.Cells.Add(MakeCell(Math.Truncate(100 * info.Value) / 100, info.Units, info.IsCurrency, color, styleDefinition));
                if (i == 0)
                {
                    row.Cells.Add(MakeEmptyCell(color));
                }
                i++;
            }
            return row;
        }

        /// <summary>
        /// Single cell spanning all six component columns. Its background is set to white after
        /// MakeCell has applied the colour.
        /// </summary>
        public static TableRow CreateComponentTitle(string text, Color color, StyleDefinition styleDefinition)
        {
            var row = new TableRow();
            var cell = MakeCell(text, color, styleDefinition);
            cell.ColumnSpan = 6;
            cell.Background = Colors.White;
            row.Cells.Add(cell);
            return row;
        }

        /// <summary>
        /// A white filler plus a cell spanning five columns, six in total, to line up with the
        /// component rows.
        /// </summary>
        public static TableRow CreateComponentDescription(string text, Color color, StyleDefinition styleDefinition)
        {
            var row = new TableRow();
            row.Cells.Add(MakeEmptyCell(Colors.White));
            var cell = MakeCell(text, color, styleDefinition);
            cell.ColumnSpan = 5;
            cell.Background = Colors.White;
            row.Cells.Add(cell);
            return row;
        }
        /// <summary>
        /// Coloured filler cell holding one space. Line spacing is exact and zero, with no
        /// paragraph spacing or padding, to keep the cell as low as the layout allows.
        /// </summary>
        public static TableCell MakeEmptyCell(Color color)
        {
            var paragraph1 = new Paragraph();
            paragraph1.Inlines.Add(DocumentUtils.MakeSpan(" "));
            
            var cell = new TableCell();
            paragraph1.LineSpacingType = LineSpacingType.Exactly;
            paragraph1.LineSpacing = 0.0;
            paragraph1.SpacingAfter = 0.0;
            paragraph1.SpacingBefore = 0.0;
            cell.Blocks.Add(paragraph1);
            cell.Background = color;
            cell.Padding = new Padding(0, 0, 0, 0);
            return cell;
        }
        /// <summary>
        /// Text cell with tight line spacing and a 5-unit left padding. The caller sets the
        /// background and span.
        /// </summary>
        public static TableCell MakeCell(string text, Color color, StyleDefinition styleDefinition, int columnSpan = 1)
        {
            var paragraph1 = new Paragraph();
            paragraph1.Inlines.Add(DocumentUtils.MakeSpan(text));
            paragraph1.Style = styleDefinition;
            paragraph1.LineSpacingType = LineSpacingType.Exactly;
            paragraph1.LineSpacing = 0.0;
            paragraph1.SpacingAfter = 0.0;
            paragraph1.SpacingBefore = 0.0;

            var cell = new TableCell();
            cell.Blocks.Add(paragraph1);
            cell.Padding = new Padding(5, 0, 0, 0);
            cell.Background = color;
            cell.ColumnSpan = columnSpan;
            return cell;
        }
        /// <summary>
        /// Value cell: currency values get "C3" with no units, other values get "N3" text, a space
        /// and the units. The default units " " therefore leave trailing spaces.
        /// </summary>
        public static TableCell MakeCell(decimal value, string units = " ", bool currency = false, Color color = default(Color), StyleDefinition styleDefinition = null)
        {
            // default(Color) has every channel set to zero, so a caller passing that exact colour
            // also gets white.
            if (color == default)
            {
                color = Colors.White;
            }

            var paragraph1 = new Paragraph();
            paragraph1.Inlines.Add(currency ? DocumentUtils.MakeSpan(string.Format(new HomerNumberFormatter(), @"{0:C3}", value)) : DocumentUtils.MakeSpan(string.Format(new HomerNumberFormatter(), @"{0:N3}", value) + " " + units));

            var cell = new TableCell();
            paragraph1.Style = styleDefinition;
            paragraph1.LineSpacingType = LineSpacingType.Exactly;
            paragraph1.LineSpacing = 0.0;
            paragraph1.SpacingAfter = 0.0;
            paragraph1.SpacingBefore = 0.0;
            cell.Blocks.Add(paragraph1);
            cell.Background = color;
            cell.Padding = new Padding(0, 0, 0, 0);
            return cell;
        }

        public static Paragraph MakeSectionTitle(string text, StyleDefinition style)
        {
            var paragraph = new Paragraph();
            paragraph.Style = style;
            paragraph.Inlines.Add(new Span(text));
            return paragraph;
        }

        /// <summary>
        /// Nests a whole table inside one cell of a row. The caller chooses columnSpan so the row
        /// fits the outer grid; for example, addEmptyCell with span 5 fills six columns.
        /// </summary>
        public static TableRow ConvertTableIntoRow(Table innerTable, int columnSpan, bool addEmptyCell = false)
        {
            var row = new TableRow();
            if (addEmptyCell)
            {
                row.Cells.Add(MakeEmptyCell(Colors.White));
            }
            var cell = new TableCell();
            cell.Blocks.Add(innerTable);
            cell.ColumnSpan = columnSpan;
            row.Cells.Add(cell);
            return row;
        }

        /// <summary>
        /// Shaded text cell with an 8-unit left padding. It is used for label and value cells in
        /// StampRows layouts.
        /// </summary>
        public static TableCell MakeTextCell(string text, Color? color = null)
        {
            var cell = new TableCell()
            {
                Background = color ?? Color.FromRgb(219, 227, 227),
                Blocks =
                {
                    new Paragraph()
                    {
                        Inlines =
                        {
                            DocumentUtils.MakeSpan(text)
                        }
                    }
                }
            };
            cell.Padding = new Padding(8, 0, 0, 0);
            return cell;
        }
        /// <summary>
        /// Null gives "N/A" with no units. Otherwise the units are appended even for currency
        /// values, unlike ToText.
        /// </summary>
        public static TableCell MakeValueCell(float? value, string units, bool currency, Color? color = null)
        {
            var valueText = !value.HasValue
                ? "N/A"
                : string.Format(new HomerNumberFormatter(), currency ? @"{0:C3}" : @"{0:N3}", value) + " " + units;
            return MakeTextCell(valueText, color);
        }

        /// <summary>
        /// Puts a bottom border on every cell except positions 0 and 3, which in StampRows rows are
        /// the white filler cells. Only label and value cells are underlined.
        /// </summary>
        public static void AddBottomBorder(TableRow row)
        {
            var emptyCells = new List<int> { 0, 3 };
            int i = 0;
            foreach (var cell in row.Cells)
            {
                if (!emptyCells.Contains(i++))
                {
                    cell.Borders = cell.Borders.SetBottom(new Border(1, Telerik.Windows.Documents.Model.BorderStyle.Single, Color.FromRgb(176, 186, 197)));
                }
            }
        }
        /// <summary>
        /// Empty table whose grid columns get the given percentage widths, one per array entry in
        /// order.
        /// </summary>
        public static Table MakeEmptyTable(int[] widths)
        {
            var table = new Table();
            for (int i = 0; i < widths.Length; i++)
            {
                table.SetGridColumnWidth(i, new TableWidthUnit(TableWidthUnitType.Percent, widths[i]));
            }
            return table;
        }

        /// <summary>
        /// Lays out label and value pairs two per row, with a white filler before each pair, so a
        /// full row has six cells. Each finished row is given bottom borders by AddBottomBorder.
        /// </summary>
        public static List<TableRow> StampRows(List<Tuple<TableCell, TableCell>> cellGroups)
        {
            var row = new TableRow();
            var rows = new List<TableRow>();
            for (int index = 0; index < cellGroups.Count; index++)
            {
                // Every even index after the first starts a new row. Indexes 0 and 1 share the
                // first row, 2 and 3 the second, and so on.
                if ((index > 0 && index % 2 == 0))
                {
                    row = new TableRow();
                }

                row.Cells.Add(new TableCell()
                {
                    Background = Colors.White,
                });

                row.Cells.Add(cellGroups[index].Item1);
                row.Cells.Add(cellGroups[index].Item2);
                // A row is stored once it holds two groups or when the last group is reached. For
                // example, three groups give one six-cell row and one three-cell row. An empty
                // list gives no rows.
                if (index % 2 == 1 || index == cellGroups.Count - 1)
                {

                    AddBottomBorder(row);
                    rows.Add(row);
                }
            }
            return rows;
        }

        /// <summary>
        /// Extension that turns (label, value) pairs into default-shaded text cells and stamps them
        /// into rows; five metrics, for example, give three rows.
        /// </summary>
        public static List<TableRow> ToRows(this IEnumerable<(string inline, string value)> metrics)
        {
            return StampRows(metrics.Select(x => new Tuple<TableCell, TableCell>(MakeTextCell(x.inline), MakeTextCell(x.value))).ToList());
        }

        /// <summary>
        /// Formats a nullable float as "C3" or "N3" text, with "N/A" for null. Units are appended
        /// only for non-currency values with non-empty units, so null with "kW" gives "N/A kW".
        /// </summary>
        public static string ToText(this float? value, string units = null, bool currency = false)
        {
            var template = currency ? "{0:C3}" : "{0:N3}";
            var formatted = !value.HasValue ? "N/A" : string.Format(new HomerNumberFormatter(), template, value);
            if (!currency && string.IsNullOrEmpty(units) == false)
            {
                formatted = $"{formatted} {units}";
            }
            return formatted;
        }

        /// <summary>
        /// A null Quantity gives a null value and null units, so the result is just "N/A". The
        /// value is cast to float? before formatting.
        /// </summary>
        public static string ToText(this Quantity x, bool currency = false)
        {
            return ToText((float?)x?.Value, x?.Units, currency);
        }
    }
}
