/*
 * Reports demand response events grouped by program, with one table per program, and can add a
 * section of time series charts. GetSection always yields the summary section and adds the chart
 * section only when the time series plot designer is set to include it. The summary builds one
 * DemandResponseResultsViewModel from the first-year results and index 0 of the time series and
 * result problems. It then reads each event's figures by moving that view model's SelectedIndex
 * from event to event. The section applies only when the problem defines at least one demand
 * response event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelviNia.Model;
using BelviNia.Model.Results;
using RalbeTro.Controls.Reporting.SectionDesign.Common;
using RalbeTro.Controls.Reporting.SectionDesign.ReportTemplates;
using RalbeTro.Controls.Reporting.Utils;
using RalbeTro.Controls.Results;
using ObvoMex;
using Telerik.Windows.Documents.Model;
using Telerik.Windows.Documents.Model.Styles;


namespace RalbeTro.Controls.Reporting.SectionDesign.Engineer
{
	// ReSharper disable once ClassNeverInstantiated.Global
	public class EngineerDemandResponseSection : TimeSeriesReportSection
	{
		#region Constructor
		public EngineerDemandResponseSection(ReportContext context) : base(context, false)
		{
		}

		#endregion

		#region Public Methods

		public override IEnumerable<Section> GetSection(ReportContext context)
		{
			yield return DocumentUtils.MakeSection("Demand Response Events Summary", GetDemandResponseSummaryTables(context), context);

			if (this.TimeSeriesPlotDesignerViewModel.IncludeInReport)
			{
				yield return DocumentUtils.MakeSection("Generator time series charts:", GetTimeSeriesPlots(context), context);
			}
		}
		#endregion

		#region Public Properties
		public override bool IncludedAndCheckedInReport(ResultModel result, SolviVelblem problem)
		{
			return problem.SimulationParameters.DemandResponseEvents.Any();
		}

		public override string Name => "Demand Response Section";
		#endregion


		#region Helpers

		public IEnumerable<Block> GetDemandResponseSummaryTables(ReportContext context)
		{
			// Stays null when the calculated problem has no EV chargers, and that null is what the
			// demand response view model receives.
			EvChargingResultsViewModel evChargingResultsViewModel = null;

			if (Context.Homer.CalculatedProblem.EvChargers.Any())
			{
				// We don't include EVs in demand response summaries for multiyear (yet) so
				// turn off implicit multiyear mode of the EvChargingResultsViewModel.
				evChargingResultsViewModel = new EvChargingResultsViewModel(Context.ProposedSystemResults.OptimizationCase, false);
			}

			DemandResponseResultsViewModel drrvm = new DemandResponseResultsViewModel(context.ProposedSystemResults.FirstYearResults,
				context.ProposedSystemResults.DetailedResults.TimeSeries[0],
				context.ProposedSystemResults.DetailedResults.ResultProblems[0],
				0,
				multiyear: false,
				evChargingResultsViewModel: evChargingResultsViewModel);

			var blocks = new List<Block>();

			// LINQ grouping keeps programs in the order they first appear and never yields an
			// empty group, so events[0] below always finds an element.
			var groupedEvents =
				from displayEvent in drrvm.Events
				group displayEvent by displayEvent.ProgramName;

			var eventStyle = context.Template.DocumentStyle.TableTextStyle;

			const double dateWidth = 200;

			foreach (var displayGroup in groupedEvents)
			{
				List<EventDefinition> events = displayGroup.ToList();

				Paragraph heading = DocumentUtils.MakeHeading(
					"Demand Response Program: " + displayGroup.Key
					, 14);

				Table eventTable = new Table()
				{
					StyleName = context.Template.DocumentStyle.TableStyleName,
				};

				eventTable.AddRow(
					new TableRow()
					{
						Cells =
						{
							TableUtils.PlainTextCell("Event Date", eventStyle),
							TableUtils.PlainTextCell("Baseline Load (kW)", eventStyle),
							TableUtils.PlainTextCell("Peak Purchases (kW)", eventStyle),
							TableUtils.PlainTextCell("Reduction (kW)", eventStyle),
							TableUtils.PlainTextCell("Revenue (" + context.ProposedSystemResults.CurrencySymbol + ")", eventStyle),
						},
					});

				// Running total of this program's event revenues, shown in the details paragraph
				// under the heading.
				decimal totalRevenue = 0;

				foreach (var displayEvent in events)
				{
					// SelectedIndex has to be set before the reads below, because BaselineLoad,
					// BidLimit and EstimatedDemandReductionRevenue are read from drrvm after the
					// change. If the name is not in DisplayEvents, IndexOf yields -1.
					drrvm.SelectedIndex = drrvm.DisplayEvents.ToList().IndexOf(displayEvent.Name);

					// Reduction is the baseline peak minus the bid limit: a 500 kW peak with a 350
					// kW limit gives 150 kW. The date uses a 12-hour clock with AM/PM.
					eventTable.AddRow(
						new TableRow()
						{
							Cells =
							{
								TableUtils.PlainTextCell(displayEvent.StartTime.ToString("ddd dd MMM hh:mm tt"), eventStyle),
								TableUtils.PlainNumberCell(drrvm.BaselineLoad.Max(x => x.Value), eventStyle),
								TableUtils.PlainNumberCell(drrvm.BidLimit, eventStyle),
								TableUtils.PlainNumberCell(drrvm.BaselineLoad.Max(x => x.Value) - drrvm.BidLimit, eventStyle),
								TableUtils.PlainCostCell(drrvm.EstimatedDemandReductionRevenue, eventStyle),
							},
						});

					totalRevenue += drrvm.EstimatedDemandReductionRevenue;
				}

				// Incentive and duration are read from the group's first event only, while the
				// total revenue covers every event in the group.
				Paragraph details = new Paragraph();
				details.Inlines.Add(
					new Span("Incentive: ")
					{
						FontSize = 10
					});
				details.Inlines.Add(
					new Span(
						$"{events[0].DemandIncentive} {context.ProposedSystemResults.CurrencySymbol}/kW")
					{
						FontWeight = System.Windows.FontWeights.Bold,
						FontSize = 10
					});
				details.Inlines.Add(
					new Break(Telerik.Windows.Documents.Model.BreakType.LineBreak)
					{
						FontSize = 10
					});

				details.Inlines.Add(
					new Span("Duration: ")
					{
						FontSize = 10
					});
				details.Inlines.Add(
					new Span(DocumentUtils.FormatNumber(events[0].Duration.TotalHours, 3) + " hours")
					{
						FontWeight = System.Windows.FontWeights.Bold,
						FontSize = 10,
					});
				details.Inlines.Add(
					new Break(Telerik.Windows.Documents.Model.BreakType.LineBreak)
					{
						FontSize = 10,
					});
				details.Inlines.Add(
					new Span("Total revenue: ")
					{
						FontSize = 10
					});
				details.Inlines.Add(
					new Span(DocumentUtils.FormatCost(totalRevenue))
					{
						FontWeight = System.Windows.FontWeights.Bold,
						FontSize = 10,
					});

				// Fixes the date column at 200 units; the other columns get no explicit width
				// here.
				eventTable.SetGridColumnWidth(0, new TableWidthUnit(TableWidthUnitType.Fixed, dateWidth));

				// Heading, details and table are passed to MakeNonBreakingBlocks in that order,
				// one group per program.
				blocks.AddRange(
					DocumentUtils.MakeNonBreakingBlocks(heading,
						details,
						eventTable));
			}

			return blocks;
		}

		/// <summary>
		/// No time series columns are supplied for this section.
		/// </summary>
		protected override List<string> TimeSeriesColumnNames(OptimizationCase optimizationCase)
		{
			return new List<string>();
		}
		#endregion
	}
}
