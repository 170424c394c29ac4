/*
 * Builds the System Architecture section of the engineering report, which is always included. The
 * section holds a component table followed by a centred schematic image. GetArchitectureTable
 * reads the first-year SystemArchitecture and adds one row per present component in a fixed order,
 * from generators and PV through storage, wind and single components to dispatch strategy and
 * utility. It uses three row builders that differ in how they show size. GetSchematic renders a
 * SchematicView to an image, except under unit tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.Windows.Documents.Model;
using Telerik.Windows.Documents.Spreadsheet.Model.DataValidation;
using RalbeTro.Controls.Reporting.Utils;
using BelviNia.Model.Components;
using BelviNia.Model.Results;
using RalbeTro.Controls.Reporting.SectionDesign.ReportTemplates;
using System.Windows;
using RalbeTro.Controls.Reporting;
using RalbeTro.Controls.Design.Schematic;
using BelviNia.Model;
using BelviNia.Utils;

namespace RalbeTro.Controls.Reporting.SectionDesign.Engineer
{
    public class SystemArchitectureSection : ReportSection
    {
        public SystemArchitectureSection(ReportContext context) : base(context)
        {
        }

        public override IEnumerable<Section> GetSection(ReportContext context)
        {
            // The section is yielded lazily, so the table and schematic are built only when the
            // caller enumerates it.
            yield return DocumentUtils.MakeSection("System Architecture", GetSystemArchitecture(context), context, true);
        }

        public override bool IncludedAndCheckedInReport(ResultModel result, SolviVelblem problem)
        {
            return true;
        }

        public override string Name
        {
            get { return "System Architecture Section"; }
        }

        private IEnumerable<Block> GetSystemArchitecture(ReportContext context)
        {
            var blocks = new List<Block>();
            // The table comes first. The schematic heading and image are then passed together to
            // MakeNonBreakingBlocks.
            blocks.Add(GetArchitectureTable(context.ProposedSystemResults.FirstYearResults, context.Template.DocumentStyle,
context.Homer.CalculatedProblem, context.ProposedSystemResults.OptimizationCase.ResultSummary));

            blocks.AddRange(DocumentUtils.MakeNonBreakingBlocks(
DocumentUtils.MakeHeading("Schematic", context.Template.DocumentStyle.SubHeadingFontSize, false),
                GetSchematic(context.TempDirectory, context.Template.DocumentStyle)));

            return blocks;
        }

        private Table GetArchitectureTable(ResultModel
result, DocumentStyleInfo documentStyle, SolviVelblem problem, BelviNia.Model.Results.ResultSummary resultSummary)
        {
            var sa = result.SystemArchitecture;
            var headerRow = new TableRow();
            headerRow.Cells.Add(TableUtils.PlainTextCell("Component", documentStyle.TableTextStyle));
            headerRow.Cells.Add(TableUtils.PlainTextCell("Name", documentStyle.TableTextStyle));
            headerRow.Cells.Add(TableUtils.PlainTextCell("Size", documentStyle.TableTextStyle));
            headerRow.Cells.Add(TableUtils.PlainTextCell("Unit", documentStyle.TableTextStyle));

            var rv = new Table();
            rv.Rows.Add(headerRow);

            // Null slots are skipped. The "#n" suffix uses the index ForEach supplies plus one,
            // and appears only when the array length, nulls included, is above 1. So a one-slot
            // array gives "Generator " and a two-slot array gives numbered labels.
            sa.Generators.Where(i => i != null).ForEach(
                (i, g) => rv.AddRow(MakeArchitectureRow("Generator " + (sa.Generators.Length > 1 ? $"#{i + 1}" : ""),
g, documentStyle.TableTextStyle)));

            // A plain index loop keeps sa.Pvs[i], problem.Pvs[i] and resultSummary.PVs[i] pointing
            // at the same PV. Null slots are skipped but still keep their numbers.
            for (int i = 0; i < sa.Pvs.Length; i++)
            {
                if (sa.Pvs[i] != null)
                {
                    rv.AddRow(MakeArchitectureRow("PV " + (sa.Pvs.Length > 1 ? $"#{i + 1}" : ""), sa.Pvs[i],
documentStyle.TableTextStyle));
                    // A dedicated converter row is added only when the problem PV is not
                    // DC-matched. It is named from the PV abbreviation plus "inverter" when IsAc,
                    // else "converter".
                    if (!problem.Pvs[i].DcMatchToPv)
                    {
                        // With UseDcAcRatio the size is the PV size divided by the summary DcSize,
                        // for example 120 / 1.2 = 100 kW. Otherwise DcSize itself is shown in kW.
                        rv.AddRow(MakeArchitectureRow("PV " + (sa.Pvs.Length > 1 ? $"#{i + 1}" : "") + " dedicated converter",
                            new ArchitectureItem()
                            {
                                Name = sa.Pvs[i].Abbreviation + " " + (problem.Pvs[i].IsAc ? "inverter" : "converter"),
                                Size = new Quantity(problem.Pvs[i].UseDcAcRatio ? (sa.Pvs[i].Size.Value / (decimal)resultSummary.PVs[i].DcSize) :
(decimal)resultSummary.PVs[i].DcSize, "kW"),
                            }, documentStyle.TableTextStyle));
                    }
                }
            }

            // Storage and wind turbines use the quantity row, so their size shows as an integer
            // count, with "ea." when no unit is given.
            sa.Storage.Where(i => i != null).ForEach((i, c) => rv.AddRow(MakeArchitectureRowQuantity("Storage " +
(sa.Storage.Length > 1 ? $"#{i + 1}" : ""), c, documentStyle.TableTextStyle)));
            sa.WindTurbines.Where(i => i != null).ForEach((i, c) => rv.AddRow(MakeArchitectureRowQuantity("Wind turbine " +
(sa.WindTurbines.Length > 1 ? $"#{i + 1}" : ""), c, documentStyle.TableTextStyle)));
            // A single component is listed only when both the object and its Name are non-null.
            // The null-conditional treats a missing object and an unnamed one alike.
            if (sa.Converter?.Name != null) rv.AddRow(MakeArchitectureRow("System converter", sa.Converter,
documentStyle.TableTextStyle));
            if (sa.Boiler?.Name != null) rv.AddRow(MakeArchitectureRow("Boiler", sa.Boiler, documentStyle.TableTextStyle));
            if (sa.ThermalLoadController?.Name != null) rv.AddRow(MakeArchitectureRow("Thermal load controller",
sa.ThermalLoadController, documentStyle.TableTextStyle));
            if (sa.Grid?.Name != null) rv.AddRow(MakeArchitectureRow("Grid", sa.Grid, documentStyle.TableTextStyle));
            if (sa.Hydro?.Name != null) rv.AddRow(MakeArchitectureRow("Hydroelectric", sa.Hydro, documentStyle.TableTextStyle));
            if (sa.Hydrokinetic?.Name != null) rv.AddRow(MakeArchitectureRow("Hydrokinetic", sa.Hydrokinetic,
documentStyle.TableTextStyle));
            sa.Customs.Where(i => i != null).ForEach((i, c) => rv.AddRow(MakeArchitectureRow("Custom component " +
(sa.Customs.Length > 1 ? $"#{i + 1}" : ""), c, documentStyle.TableTextStyle)));
            if (sa.Electrolyzer?.Name != null) rv.AddRow(MakeArchitectureRow("Electrolyzer", sa.Electrolyzer,
documentStyle.TableTextStyle));
            if (sa.HydrogenTank?.Name != null) rv.AddRow(MakeArchitectureRow("Hydrogen tank", sa.HydrogenTank,
documentStyle.TableTextStyle));
            if (sa.Reformer?.Name != null) rv.AddRow(MakeArchitectureRow("Reformer", sa.Reformer, documentStyle.TableTextStyle));
            // Strategy and utility carry no size, so they use the dispatch row with blank size and
            // unit cells.
            if (sa.Strategy?.Name != null) rv.AddRow(MakeArchitectureRowDispatch("Dispatch strategy", sa.Strategy,
documentStyle.TableTextStyle));
            if (sa.Utility?.Name != null) rv.AddRow(MakeArchitectureRowDispatch("Utility", sa.Utility,
documentStyle.TableTextStyle));

            rv.StyleName = documentStyle.TableStyleName;
            return rv;
        }

        /// <summary>
        /// The size goes through FormatNumber with 3 as its second argument. A null Size passes
        /// null for both the value and the units.
        /// </summary>
        private TableRow MakeArchitectureRow(string label, ArchitectureItem item, Telerik.Windows.Documents.Model.Styles.StyleDefinition style)
        {
            var tr = new TableRow();
            tr.Cells.Add(TableUtils.PlainTextCell(label, style));
            tr.Cells.Add(TableUtils.PlainTextCell(item.Name, style));
            tr.Cells.Add(TableUtils.PlainTextCell(DocumentUtils.FormatNumber(item.Size?.Value, 3), style));
            tr.Cells.Add(TableUtils.PlainTextCell(item.Size?.Units, style));
            return tr;
        }

        /// <summary>
        /// The size goes through FormatInteger, and the unit falls back to "ea." when Size or its
        /// Units is null or empty. Size.Units is read only after that check, so Size is non-null
        /// there.
        /// </summary>
        private TableRow MakeArchitectureRowQuantity(string label, ArchitectureItem item, Telerik.Windows.Documents.Model.Styles.StyleDefinition style)
        {
            var tr = new TableRow();
            tr.Cells.Add(TableUtils.PlainTextCell(label, style));
            tr.Cells.Add(TableUtils.PlainTextCell(item.Name, style));
            tr.Cells.Add(TableUtils.PlainTextCell(DocumentUtils.FormatInteger(item.Size?.Value), style));
            tr.Cells.Add(TableUtils.PlainTextCell(string.IsNullOrEmpty(item.Size?.Units) ? "ea." : item.Size.Units, style));
            return tr;
        }

        /// <summary>
        /// Only the label and name are filled. The two empty cells with null style keep four cells
        /// per row, matching the header.
        /// </summary>
        private TableRow MakeArchitectureRowDispatch(string label, ArchitectureItem item, Telerik.Windows.Documents.Model.Styles.StyleDefinition style)
        {
            var tr = new TableRow();
            tr.Cells.Add(TableUtils.PlainTextCell(label, style));
            tr.Cells.Add(TableUtils.PlainTextCell(item.Name, style));
            tr.Cells.Add(TableUtils.PlainTextCell("", null));
            tr.Cells.Add(TableUtils.PlainTextCell("", null));
            return tr;
        }

        private Paragraph GetSchematic(string tempDirectory, DocumentStyleInfo documentStyle)
        {
            // Under unit tests an empty paragraph is returned, so no SchematicView is created.
            if (UnitTestDetector.IsInUnitTest)
            {
                return new Paragraph();
            }

            var sv = new SchematicView();
            ((SchematicViewModel)sv.DataContext).RefreshSchematic();
            // The print width is the paper width less 60 and the height is 500, so 800-wide paper
            // gives 740 by 500. tempDirectory and 4 are passed to FrameworkElementToImageInline.
            var schematic = ImageUtils.FrameworkElementToImageInline(sv.FormatPrint(documentStyle.PaperSize.Width - 60, 500), tempDirectory, 4);
            var schematicParagraph = new Paragraph();
            schematicParagraph.Inlines.Add(schematic);
            schematicParagraph.TextAlignment = Telerik.Windows.Documents.Layout.RadTextAlignment.Center;
            return schematicParagraph;
        }
    }
}
