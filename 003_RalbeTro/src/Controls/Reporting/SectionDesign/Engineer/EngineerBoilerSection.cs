/*
 * Builds the boiler part of an engineering report from the proposed system's first-year boiler
 * result. GetSection wraps GetBoilerSummary in one section titled after that boiler, and
 * IncludedAndCheckedInReport admits the section only when the result has a boiler. The summary
 * pairs each heading with its table or chart in a non-breaking group. In multiyear runs it adds a
 * " (First Year)" suffix to each heading and appends the multiyear plots after the three groups.
 */
using System.Collections.Generic;
using BelviNia.Model;
using BelviNia.Model.Results;
using RalbeTro.Controls.Reporting.SectionDesign.ReportTemplates;
using RalbeTro.Controls.Reporting.Utils;
using RalbeTro.Controls.Results;
using ObvoMex;
using Telerik.Windows.Documents.Model;
using Telerik.Windows.Documents.Model.Styles;

namespace RalbeTro.Controls.Reporting.SectionDesign.Engineer
{
	// ReSharper disable once ClassNeverInstantiated.Global
	public class EngineerBoilerSection : ReportSection
	{
		public EngineerBoilerSection(ReportContext context) : base(context)
		{
		}

		#region Public Properties

		/// <summary>
		/// Returns exactly one section, titled with the same first-year boiler that is passed to
		/// the summary.
		/// </summary>
		public override IEnumerable<Section> GetSection(ReportContext context)
		{
			return new List<Section>
			{
				DocumentUtils.MakeSection($"Boiler: {context.ProposedSystemResults.FirstYearResults.Boiler.Name}", GetBoilerSummary(context, context.ProposedSystemResults.FirstYearResults.Boiler), context),
			};
		}

		public override bool IncludedAndCheckedInReport(ResultModel result, SolviVelblem problem)
		{
			return result.HasBoiler;
		}

		public override string Name => "Boiler Section";

		#endregion

		#region Public Methods

		public IEnumerable<Block> GetBoilerSummary(ReportContext context, ResultBoiler resultBoiler)
		{
			// The view model takes the time series at index 0 of the detailed results, so every
			// table and chart below is built from that one series.
			var viewModel = new BoilerResultsViewModel(resultBoiler, context.ProposedSystemResults.DetailedResults.TimeSeries[0]);
			DocumentStyleInfo ds = context.Template.DocumentStyle;
			List<Block> summaryBlocks = new List<Block>();

			summaryBlocks.AddRange(DocumentUtils.MakeNonBreakingBlocks(new Block[]
			{
				DocumentUtils.MakeHeading($"{resultBoiler.Name} Consumption" + (context.Multiyear ? " (First Year)" : ""), ds.SubHeadingFontSize),
				TableUtils.SimpleTable(viewModel.BoilerConsumption, TableUtils.HeaderRow("Quantity", "Value", "Units", ds), ds, drawTopBorder: false),
			}));

			summaryBlocks.AddRange(DocumentUtils.MakeNonBreakingBlocks(new Block[]
			{
				DocumentUtils.MakeHeading($"{resultBoiler.Name} Production" + (context.Multiyear ? " (First Year)" : ""), ds.SubHeadingFontSize),
				TableUtils.SimpleTable(viewModel.BoilerProduction, TableUtils.HeaderRow("Quantity", "Value", "Units", ds), ds, drawTopBorder: false),
			}));

			// The heat output heading uses the view model's Name, while the two headings above use
			// the boiler result's Name. The chart is 90% of the paper width with a fixed height of
			// 300; for example, paper 600 wide gives a chart 540 wide.
			summaryBlocks.AddRange(DocumentUtils.MakeNonBreakingBlocks(new Block[]
			{
				DocumentUtils.MakeHeading($"{viewModel.Name} Heat Output (kW" + (context.Multiyear ?", first year" : "") + ")", ds.SubHeadingFontSize),
				ChartUtils.MakeDmap(viewModel.BoilerOutput, context.TempDirectory, new System.Windows.Size(ds.PaperSize.Width*0.9, 300), context, "Year", "Hours"),
			}));

			if (context.Multiyear)
			{
				summaryBlocks.AddRange(ChartUtils.MakeMultiyearPlots(context, viewModel.Name, null, 8));
			}

			return summaryBlocks;
		}
		#endregion
	}
}
