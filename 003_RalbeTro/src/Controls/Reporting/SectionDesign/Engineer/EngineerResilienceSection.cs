/*
 * Adds an outage-cost table that compares results during an outage with a no-outage run. The
 * constructor builds the ResiliencyResultsViewModel from the no-outage and regular detailed
 * results. It returns early without building it when the context or its no-outage detailed results
 * are missing. GetSection emits the section only when the proposed results are flagged as a
 * resilience model. IncludedAndCheckedInReport checks the multiday outage settings of the stored
 * Context rather than its own arguments.
 */
using System.Collections.Generic;
using System.Linq;
using RalbeTro.Controls.Reporting.SectionDesign.Common;
using RalbeTro.Controls.Reporting.SectionDesign.ReportTemplates;
using RalbeTro.Controls.Reporting.Utils;
using RalbeTro.Controls.Results;
using ObvoMex;
using BelviNia.Model;
using BelviNia.Model.Results;
using Telerik.Windows.Documents.Model;
using Telerik.Windows.Documents.Model.Styles;
namespace RalbeTro.Controls.Reporting.SectionDesign.Engineer
{
    public class EngineerResilienceSection : ReportSection
    {
        private ResiliencyResultsViewModel resiliencyResultsViewModel;


		#region Constructor

		public EngineerResilienceSection(ReportContext context) : base(context)
		{
			// The null-conditional operator covers a null context. In that case, or when there are
			// no no-outage results, resiliencyResultsViewModel stays null.
			if (context?.ProposedSystemResults.NoOutageDetailedResults == null)
			{
				return;
			}

			var systemYear = context.Homer.Problem.SimulationParameters.SystemControl.Year;

			resiliencyResultsViewModel = new ResiliencyResultsViewModel(context.ProposedSystemResults.NoOutageDetailedResults, context.ProposedSystemResults.DetailedResults, 0);

			decimal randomSeed = context.ProposedSystemResults.SensitivityCase.SensitivityValues.ContainsKey("RandomSeed") ?
				context.ProposedSystemResults.SensitivityCase.SensitivityValues["RandomSeed"] :
				context.Homer.Problem.SimulationParameters.SystemControl.RandomSeed[0];

			var multidayTimeseries =
				context.Homer.Problem.SimulationParameters.OutageSettings.MultidayOutages.OutageTimeseries(
					context.Homer.Problem.SimulationParameters.SystemControl.NumTimesteps,
					(int)randomSeed, contextYear: 0);

			var reliabilityTimeseries =
				context.Homer.Problem.SimulationParameters.OutageSettings.ReliabilityOutages.OutageTimeseries(
					context.Homer.Problem.SimulationParameters.SystemControl.NumTimesteps,
					(int)randomSeed, year: systemYear, contextYear: 0);

			List<bool> zippedOutages = multidayTimeseries.Zip(reliabilityTimeseries, (i, j) => i != 0 || j != 0).ToList();

			int? firstTrue = multidayTimeseries.FindIndex(x => x > 0);
			int? lastTrue = multidayTimeseries.FindLastIndex(x => x > 0);
		}

		#endregion

		#region public methods
		public override IEnumerable<Section> GetSection(ReportContext context)
		{
            var blocks = new List<Section>();
            // When the resilience flag is off, an empty list is returned and no section appears.
            if (context.ProposedSystemResults.ResilienceModel)
            {
                blocks.Add(DocumentUtils.MakeSection("Resilience", GetResilienceSummary(context), context));
            }

            return blocks;
		}
        #endregion


        public override bool IncludedAndCheckedInReport(ResultModel result, SolviVelblem problem)
		{
			return Context.Homer.Problem.SimulationParameters.OutageSettings.MultidayOutages.HasOutages;
		}

		public override string Name => "Resilience Section";

        /// <summary>
        /// Reads the view model set in the constructor, which exists only when no-outage detailed
        /// results were present. The table's columns are each quantity, its value during the outage
        /// and its value with no outage.
        /// </summary>
        private IEnumerable<Block> GetResilienceSummary(ReportContext context)
        {
            DocumentStyleInfo ds = context.Template.DocumentStyle;

            yield return DocumentUtils.MakeHeading("Outage Costs" + (context.Multiyear ? " (First Year)" : ""), ds.SubHeadingFontSize);

            yield return TableUtils.SimpleTable(resiliencyResultsViewModel.ResultItems, TableUtils.HeaderRow("Quantity", "During outage", "No outage", ds), ds);
        }
    }
}
