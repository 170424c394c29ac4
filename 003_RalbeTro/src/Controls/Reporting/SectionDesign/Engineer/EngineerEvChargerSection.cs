/*
 * Lists annual EV charging results in a single "EV Charging" section, with one table row per
 * charging station. The view model is created once in the constructor. GetEvSummary blocks until
 * that view model's data is ready and only then reads AnnualResultsList. The section applies only
 * when annual EV-served consumption is above zero.
 */
using System.Collections.Generic;
using RalbeTro.Controls.Reporting.SectionDesign.ReportTemplates;
using RalbeTro.Controls.Reporting.Utils;
using RalbeTro.Controls.Results;
using ObvoMex;
using BelviNia.Model;
using Telerik.Windows.Documents.Model;
using Telerik.Windows.Documents.Model.Styles;
using BelviNia.Model.Outages;
using BelviNia.Model.Results;

namespace RalbeTro.Controls.Reporting.SectionDesign.Engineer
{
	// ReSharper disable once ClassNeverInstantiated.Global
	public class EngineerEvChargerSection : ReportSection
	{
		#region Fields

		private EvChargingResultsViewModel _resultsViewModel;

		#endregion

		public EngineerEvChargerSection(ReportContext context) : base(context)
		{
			// The true flag leaves the view model's implicit multiyear mode on, whereas the demand
			// response section turns it off.
			_resultsViewModel = new EvChargingResultsViewModel(context.ProposedSystemResults.OptimizationCase, true);             
		}

		public override IEnumerable<Section> GetSection(ReportContext context)
		{
			yield return DocumentUtils.MakeSection("EV Charging", GetEvSummary(context), context);
		}

		#region Public Properties
		public override bool IncludedAndCheckedInReport(ResultModel result, SolviVelblem problem)
		{
			return result.AnnualElectricConsumption.EvChargerServed.Value > 0m;
		}

		public override string Name => "EV Charging";

		#endregion

		private IEnumerable<Block> GetEvSummary(ReportContext context)
		{
			// GetEvSummary is an iterator, so this synchronous wait runs only when the blocks are
			// first enumerated. It then holds the calling thread until the data task finishes.
			_resultsViewModel.WhenDataReady().Wait();

			DocumentStyleInfo ds = context.Template.DocumentStyle;

			// This is the header row. Station rows are appended after it in the order
			// AnnualResultsList gives them, and the table style is applied once all rows are in
			// place.
			Table table = new Table()
			{
				Rows =
				{
					new TableRow()
					{
						Cells =
						{
							TableUtils.PlainTextCell("Charging Station", ds.TableTextStyle),
							TableUtils.PlainTextCell("Sessions per Year", ds.TableTextStyle),
							TableUtils.PlainTextCell("Annual Energy Served (kWh)", ds.TableTextStyle),
							TableUtils.PlainTextCell("Energy per Session (kWh)", ds.TableTextStyle),
							TableUtils.PlainTextCell("Sessions per Day", ds.TableTextStyle),
						},
					},
				},
			};

			foreach (var chargerResult in _resultsViewModel.AnnualResultsList)
			{
				table.AddRow(
					new TableRow()
					{
						Cells =
						{
							TableUtils.PlainTextCell(chargerResult.ChargerName, ds.TableTextStyle),
							TableUtils.PlainNumberCell((decimal)chargerResult.NumberOfSessions, ds.TableTextStyle),
							TableUtils.PlainNumberCell(chargerResult.EnergyServed, ds.TableTextStyle),
							TableUtils.PlainNumberCell(chargerResult.AverageEnergyPerSession, ds.TableTextStyle),
							TableUtils.PlainNumberCell(chargerResult.AverageSessionsPerDay, ds.TableTextStyle),
						},
					});
			}

			table.StyleName = ds.TableStyleName;

			yield return table;
		}
	}
}
