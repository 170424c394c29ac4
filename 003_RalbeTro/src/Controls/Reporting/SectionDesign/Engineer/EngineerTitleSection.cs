/*
 * Builds the title section, which IncludedAndCheckedInReport always includes. GetSection yields
 * one section, "System Simulation Report", passing false as MakeSection's last argument.
 * GetTitlePage stacks its content in a fixed order: the banner and a spacer paragraph, then bold
 * label/value pairs taken from the Homer model and the optimization case, then an optional
 * sensitivity heading and table. MakeTitlePagePair builds every label/value paragraph.
 * MakeSensitivityTable looks up each sensitivity key in a VariableHelper to get display names and
 * units.
 */
using RalbeTro.Controls.Reporting.SectionDesign.ReportTemplates;
using RalbeTro.Controls.Reporting.Utils;
using RalbeTro.Controls.Results;
using BelviNia;
using BelviNia.Model;
using BelviNia.Model.Results;
using System.IO;
using System.Windows;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Telerik.Windows.Documents.FormatProviders.Pdf;
using Telerik.Windows.Documents.Model;

namespace RalbeTro.Controls.Reporting.SectionDesign.Engineer
{
    public class EngineerTitleSection : ReportSection
    {
        public EngineerTitleSection(ReportContext context) : base(context)
        {
        }
        public override IEnumerable<Section> GetSection(ReportContext context)
        {
            // Because GetSection is an iterator, the title page is built only when the caller
            // enumerates the result.
            yield return DocumentUtils.MakeSection("System Simulation Report", GetTitlePage(context), context, false);
        }
        public override bool IncludedAndCheckedInReport(ResultModel result, SolviVelblem problem)
        {
            return true;
        }
        public override string Name
        {
            get { return "Title Section"; }
        }
        private IEnumerable<Block> GetTitlePage(ReportContext context)
        {

            var blocks = new List<Block>();

            blocks.AddRange(GetTitle(context.Template.DocumentStyle));
            blocks.AddRange(GetModelInfo(context.Homer, context.ProposedSystemResults.OptimizationCase));

            // When the sensitivity case has no values, both the heading and the table are left
            // out.
            if (!context.ProposedSystemResults.SensitivityCase.SensitivityValues.IsEmpty())
            {
                blocks.AddRange(DocumentUtils.MakeNonBreakingBlocks(DocumentUtils.MakeHeading("Sensitivity variable values for this simulation", context.Template.DocumentStyle.SubHeadingFontSize), MakeSensitivityTable(context.Homer, context.ProposedSystemResults.SensitivityCase, context.Template.DocumentStyle)));
            }

            return blocks;
        }

        private IEnumerable<Paragraph> GetTitle(DocumentStyleInfo documentStyle)
        {
            var banner = new Paragraph();
            banner.Inlines.Add(ImageUtils.GetBannerInline(documentStyle.PaperSize));
            yield return banner;

            // This paragraph has no inlines, so it adds only an empty line at font size 24 below
            // the banner.
            yield return new Paragraph { FontSize = 24 };
        }

        private IEnumerable<Paragraph> GetModelInfo(Homer homer, OptimizationCase oc)
        {
            // The paragraphs appear on the page in list order.
            return new List<Paragraph>()
            {
                MakeTitlePagePair("File: ", Path.GetFileName(homer.FileName)),
                MakeTitlePagePair("Author: ", homer.Problem.ProjectAuthor),
                MakeTitlePagePair("Location: ", homer.Problem.Locale.ToString()),
                MakeTitlePagePair("Total Net Present Cost: ", string.Format("{0:C2}", oc.ResultSummary.NetPresentCost)),
                MakeTitlePagePair("Levelized Cost of Energy (" + oc.Result.CostSummary.LevelizedCostOfEnergy.Units + "): " , DocumentUtils.FormatCost( oc.ResultSummary.CostOfEnergy )),
                MakeTitlePagePair("Notes: ", homer.Problem.ProjectNotes),
            };
        }

        private Paragraph MakeTitlePagePair(string name, string value)
        {
            var p = new Paragraph();
            // A null or empty name or value just drops that span. For example, empty notes still
            // yield a paragraph holding only the bold "Notes: " label.
            if (!string.IsNullOrEmpty(name))
            {
                p.Inlines.Add(new Span(name) { FontWeight = System.Windows.FontWeights.Bold });
            }
            if (!string.IsNullOrEmpty(value))
            {
                p.Inlines.Add(new Span(value));
            }
            return p;
        }

        private Table MakeSensitivityTable(Homer homer, SensitivityCase sensitivityCase, DocumentStyleInfo documentStyle)
        {
            var sensitivityResults = new List<SimpleInfo>();

            // The helper is built from the calculated problem, and its VariablesByName resolves
            // the keys below.
            var helper = new VariableHelper(homer.CalculatedProblem, false, false, true);
            foreach (var sensitivityValue in sensitivityCase.SensitivityValues)
            {
                // Every sensitivity key is used directly as the lookup key, so each key must name
                // a variable the helper knows.
                VariableData sensitivityVariable = helper.VariablesByName[sensitivityValue.Key];
                var ownerName = sensitivityVariable.GetOwnerDisplayName();
                // The row label joins the owner's display name and the variable's display name
                // with a space, and the value and unit fill the other columns.
                sensitivityResults.Add(new SimpleInfo(ownerName + " " + sensitivityVariable.DisplayName, sensitivityValue.Value, sensitivityVariable.Unit));
            }
            return TableUtils.SimpleTable(sensitivityResults, TableUtils.HeaderRow("Variable", "Value", "Unit", documentStyle), documentStyle);
        }
    }
}
