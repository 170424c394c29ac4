/*
 * Builds the detail view for one optimization result. The constructor loads the detailed results
 * and, when the model has multiday outages, a second no-outage set. UpdateViewModels then picks
 * the result model and time series for the selected year and outage option, and CreateViewModels
 * rebuilds the ordered list of result tabs from them. Changing the year or the outage combo box
 * repeats that rebuild and keeps the selected tab index. Commands open plot, table, report and
 * export windows over the same per-year data, and a reflection walk turns attributed numbers into
 * one-value-per-year series.
 */
using RalbeTro.Controls.Reporting.ReportingWizard;
using RalbeTro.Controls.Reporting.SectionDesign;
using RalbeTro.Controls.Results.DeltaPlot;
using RalbeTro.Controls.Results.Graphics;
using RalbeTro.Controls.Results.ScatterPlot;
using RalbeTro.Controls.Results.SummaryTab.Front;
using RalbeTro.Controls.Results.TimeSeriesTable;
using RalbeTro.Controls.TimeSeries;
using RalbeTro.Utils;
using ObvoMex.Model;
using BelviNia.Model;
using BelviNia.Model.Components.ElectricVehicle;
using static BelviNia.Model.Homer;
using BelviNia.Model.Outages;
using BelviNia.Model.Results;
using BelviNia.Model.TimeSeries;
using BelviNia.Utils;
using JalleTro;
using MathNet.Numerics;
using Microsoft.ApplicationInsights;
using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Input;

namespace RalbeTro.Controls.Results
{
	/// <summary>
	/// Holds the per-case result state for the detail window; most derived data is fetched again
	/// from the optimization case on each rebuild rather than cached here.
	/// </summary>
	public class ResultDetailViewModel : ResultsTabularViewModel
	{
		/// <summary>
		/// Telemetry client used to record app usage.
		/// </summary>
		private static readonly TelemetryClient _tc = StaticBrinotiaBase.TelemetryClient;

		/// <summary>
		/// Are these results the product of a multiyear case?
		/// </summary>
		public bool IsMultiYear
		{
			// Read live from the calculated problem, so it reflects that problem's multiyear
			// switch rather than anything stored in this view model.
			get => ControlsViewModel.Brinotia.CalculatedProblem.SimulationParameters.SystemControl.MultiYear.IsEnabled;
		}

		/// <summary>
		/// The sensitivity case supplies the variable values listed in SensitivityVariables and is
		/// passed to the economics, report and cost tabs.
		/// </summary>
		private readonly SensitivityCase _sensitivityCase;
		private readonly OptimizationCase _optimizationCase;
		/// <summary>
		/// Not readonly: SaveResultsDetailsReport fills it when the user picks a base case, and
		/// later tab rebuilds then use that choice.
		/// </summary>
		private OptimizationCase _baseOptimizationCase;
		/// <summary>
		/// Outage-case results loaded once in the constructor; its Count sets how many years the
		/// selector offers.
		/// </summary>
		private readonly DetailedResults _detailedResults;
		/// <summary>
		/// Only set when the first result problem reports multiday outages; its presence alone is
		/// what switches on ResilienceMode.
		/// </summary>
		private DetailedResults NoOutagesDetailedResults { get; }
		public bool ResilienceMode => NoOutagesDetailedResults != null;

		/// <summary>
		/// The tab list bound to the view; it is replaced as a whole on every rebuild, never edited
		/// in place.
		/// </summary>
		private List<ControlsViewModel> _viewModels;
		private int _selectedViewModelIndex;
		/// <summary>
		/// Index into OutagesComboBoxStrings; it stays 0 ("Outage") until the user changes it.
		/// </summary>
		private int _outagesComboBoxIndex;

		/// <summary>
		/// One entry of the year selector, wrapping a zero-based year index.
		/// </summary>
		public class YearOption : ModelBase
		{
			private int Year { get; }
			/// <summary>
			/// Shows the index one-based with group separators: index 0 gives "1", and index 999
			/// gives "1,000" where the culture groups with commas.
			/// </summary>
			public string Label => (Year + 1).ToString("N0");

			public YearOption(int year)
			{
				Year = year;
			}
		}

		private List<YearOption> _years;
		private int _selectedYearIndex;

		/// <summary>
		/// In resilience mode with "No outage" selected, the year's series comes from the no-outage
		/// detailed results; otherwise it comes from the case's time series for the selected year.
		/// The scatter, delta, table and single-year export commands use this.
		/// </summary>
		private TimeSeriesData SelectedTimeSeriesData => ResilienceMode && !OutagesCaseSelected
			? _optimizationCase.GetNoOutageDetailedResults(ControlsViewModel.Brinotia.CalculatedProblem, CancellationToken.None,
				LibraryServiceExtensions.ExtensionLibraryPathResolver).TimeSeries[SelectedYearIndex]
			: _optimizationCase.GetTimeSeries(ControlsViewModel.Brinotia.CalculatedProblem,
				LibraryServiceExtensions.ExtensionLibraryPathResolver, SelectedYearIndex);

		/// <summary>
		/// Summary result for the initially selected year, used by ArchitectureHeader; it stays
		/// null if construction was cancelled.
		/// </summary>
		public ResultModel Result { get; }

		public ResultDetailViewModel(SensitivityCase sensitivityCase, OptimizationCase optimizationCase, OptimizationCase baseOptimizationCase, CancellationToken cancellationToken)
		{
			_sensitivityCase = sensitivityCase;
			_optimizationCase = optimizationCase;
			_baseOptimizationCase = baseOptimizationCase;

			// Commands are created before any result loading, so they exist even when the
			// constructor returns early after cancellation.
			ReportCommand = new RelayCommand(SaveResultsDetailsReport, "RVM Report");
			CopyResultsToClipboardCommand = new RelayCommand(CopyResultsToClipboard, "RVM Copy");
			ShowMultiyearPlotCommand = new RelayCommand(o => ShowMultiYearPlot(), "RVM Multiyear");
			ShowTimeSeriesPlotCommand = new RelayCommand(o => ShowTimeSeriesPlot(), "RVM Plot");
			ShowTimeSeriesScatterPlotCommand = new RelayCommand(o => ShowTimeSeriesScatterPlot(), "RVM Scatter");
			ShowTimeSeriesDeltaPlotCommand = new RelayCommand(o => ShowTimeSeriesDeltaPlot(), "RVM Delta");
			ShowTimeSeriesTableCommand = new RelayCommand(o => ShowTimeSeriesTable(), "RVM Table");
			ExportTimeSeriesCommand = new RelayCommand(o => ExportTimeSeries(), "RVM Export");
			ExportDispatchLogCommand = new RelayCommand(o => ExportDispatchLog(), "Dispatch log export");
			CloseWindowCommand = new RelayCommand(o => Cleanup(), "RVM Close");

			// The cancellation token reaches only these two loads; the check after them decides
			// whether the rest of the setup runs.
			_detailedResults = _optimizationCase.GetDetailedResults(ControlsViewModel.Brinotia.CalculatedProblem, cancellationToken, LibraryServiceExtensions.ExtensionLibraryPathResolver);
			// Reads the outage settings from the first result problem, so the no-outage results
			// are computed only when that problem has multiday outages.
			if(_detailedResults.ResultProblems[0].SimulationParameters.OutageSettings.MultidayOutages.HasOutages)
			{
				NoOutagesDetailedResults = _optimizationCase.GetNoOutageDetailedResults(ControlsViewModel.Brinotia.CalculatedProblem, cancellationToken, LibraryServiceExtensions.ExtensionLibraryPathResolver);
			}

			// On cancellation Result, Years, ViewModels and SensitivityVariables remain null; the
			// rest of the class must tolerate that.
			if (cancellationToken.IsCancellationRequested)
				return;

			Result = _optimizationCase.GetResultModel(ControlsViewModel.Brinotia.CalculatedProblem, LibraryServiceExtensions.ExtensionLibraryPathResolver, SelectedYearIndex);

			// Builds one year option per detailed result, so a single-year case gets one option
			// labelled "1".
			Years = Enumerable.Range(0, _detailedResults.Count).Select((year => new YearOption(year))).ToList();

			// SelectedYearIndex is still 0 here, so the first tab set shows the first year.
			UpdateViewModels(SelectedYearIndex);

			SensitivityVariables = new List<string>();
			// Each sensitivity key is looked up by name in this helper's table to get its display
			// name and unit.
			var vh = new VariableHelper(ControlsViewModel.Brinotia.CalculatedProblem, false, false, true);
			foreach (var kvp in _sensitivityCase.SensitivityValues)
			{
				// The indexer requires every sensitivity variable name to exist in the helper's
				// table for the calculated problem.
				var variableData = vh.VariablesByName[kvp.Key];
				// Example: a variable shown as "Wind speed" with unit "m/s" and value 5 becomes
				// "Wind speed (5.00 m/s)".
				SensitivityVariables.Add($"{variableData.DisplayName} ({kvp.Value:N2} {variableData.Unit})");
			}

			_tc.TrackPageView("Simulation Results");
		}

		public List<string> SensitivityVariables { get; set; }

		public List<ControlsViewModel> ViewModels
		{
			get => _viewModels;
			private set => Set(ref _viewModels, value);
		}

		public int SelectedViewModelIndex
		{
			get => _selectedViewModelIndex;
			set
			{
				// Set reports whether the value changed; YearSelectorEnabled is re-announced only
				// then, because it depends on which tab is selected.
				if (!Set(ref _selectedViewModelIndex, value))
					return;

				RaisePropertyChanged(nameof(YearSelectorEnabled));
			}
		}

		public List<YearOption> Years
		{
			get => _years;
			private set => Set(ref _years, value);
		}

		public int SelectedYearIndex
		{
			get => _selectedYearIndex;
			set
			{
				// Only a real change of year rebuilds the tabs, so setting the same index again
				// costs nothing.
				if (Set(ref _selectedYearIndex, value))
				{
					// Changing the year does not require a recomputation of the dependent modeling
					// results, but does require an update to the result views
					UpdateViewModels(SelectedYearIndex);
				}
			}
		}

		/// <summary>
		/// An index of -1 means no tab is selected. The selector is also disabled while a cost
		/// summary, cash flow or economics comparison tab is showing.
		/// </summary>
		public bool YearSelectorEnabled => SelectedViewModelIndex != -1 && !(ViewModels[SelectedViewModelIndex] is CostSummaryViewModel || ViewModels[SelectedViewModelIndex] is CashFlowViewModel || ViewModels[SelectedViewModelIndex] is CompareEconomicsCasesViewModel);

		/// <summary>
		/// Matches by label, so index 0 means the outage case and index 1 means the no-outage case.
		/// </summary>
		public bool OutagesCaseSelected => OutagesComboBoxStrings[_outagesComboBoxIndex] == "Outage";
		/// <summary>
		/// A new list is built on each read; the labels must match the literal compared in
		/// OutagesCaseSelected.
		/// </summary>
		public List<string> OutagesComboBoxStrings => new List<string> { "Outage", "No outage" };

		public int OutagesComboBoxIndex
		{
			get => _outagesComboBoxIndex;
			set
			{
				// Switching between the outage and no-outage cases rebuilds the tabs for the
				// current year.
				if (Set(ref _outagesComboBoxIndex, value))
					UpdateViewModels(SelectedYearIndex);
			}
		}

		private void UpdateViewModels(int year)
		{
			ResultModel result;
			TimeSeriesData timeSeries;
			// The tab index is saved before the list is replaced and restored afterwards, so the
			// same tab position stays selected; if the new list is shorter, the index may point
			// past its end.
			var selectedViewModelIndex = SelectedViewModelIndex;
			// The no-outage data is used only in resilience mode with "No outage" selected; every
			// other case reads the outage-case detailed results.
			if (ResilienceMode && !OutagesCaseSelected)
			{
				result = NoOutagesDetailedResults.ResultModels[year];
				timeSeries = NoOutagesDetailedResults.TimeSeries[year];
			}
			else
			{
				// Re-requests the detailed results from the case rather than using the field set
				// in the constructor.
				var detailedResults = _optimizationCase.GetDetailedResults(ControlsViewModel.Brinotia.CalculatedProblem, CancellationToken.None, LibraryServiceExtensions.ExtensionLibraryPathResolver);
				result = detailedResults.ResultModels[year];
				timeSeries = detailedResults.TimeSeries[year];
			}
			// The year is passed on because several tabs index per-year problems and summaries
			// with it.
			CreateViewModels(result, timeSeries, year);
			SelectedViewModelIndex = selectedViewModelIndex;
		}

		/// <summary>
		/// Builds the tabs in display order: economics first, then energy totals, per-component
		/// tabs, outage and reliability tabs, emissions, EV charging, demand response and
		/// regulation markets.
		/// </summary>
		private void CreateViewModels(ResultModel result, TimeSeriesData timeSeries, int year)
		{
			var viewModels = new List<ControlsViewModel>();
			// The cost, cash flow and economics tabs appear only when the result has component
			// costs.
			if (result.ComponentCosts.Count > 0)
			{
				CashFlow cashFlow;
				// For multiyear resilience runs, the outage and no-outage cash flows are merged
				// using the first entry of YearsPerOutage. A single-year resilience run builds a
				// fresh cash flow from the problem and summary, and other runs reuse the
				// precomputed one.
				if (ResilienceMode && IsMultiYear)
				{
					cashFlow = CashFlow.Merge(_detailedResults.CashFlow,
						CashFlow.Create(NoOutagesDetailedResults.ResultProblems, NoOutagesDetailedResults.ResultSummaries),
						_detailedResults.ResultProblems[0].SimulationParameters.OutageSettings.MultidayOutages.YearsPerOutage[0]);
				}
				else if (ResilienceMode)
				{
					cashFlow = CashFlow.Create(ControlsViewModel.Brinotia.CalculatedProblem, _optimizationCase.ResultSummary);
				}
				else
				{
					cashFlow = _detailedResults.CashFlow;
				}
				
				// Front-of-the-meter mode adds a standard summary tab first and replaces the
				// economics comparison with a project economics tab.
				if (StaticBrinotiaBase.ModuleManager.FrontOfTheMeter)
				{
					var standard = new StandardSummaryViewModel(_sensitivityCase.ToString(), SelectedBaseCaseId, _optimizationCase);
					viewModels.Add(standard);
				}
				viewModels.Add(new CostSummaryViewModel(result, cashFlow, _detailedResults.ResultProblems[year], _sensitivityCase, _optimizationCase));
				viewModels.Add(new CashFlowViewModel(cashFlow, false));
				if (StaticBrinotiaBase.ModuleManager.FrontOfTheMeter)
				{
					viewModels.Add(new ProjectEconomicsViewModel(ControlsViewModel.Brinotia.CalculatedProblem, _sensitivityCase, _optimizationCase));
				}
				else
				{
					viewModels.Add(new CompareEconomicsCasesViewModel(_sensitivityCase, _optimizationCase, _baseOptimizationCase, ControlsViewModel.Brinotia.CalculatedProblem));
				}
			}

			// The augmentation tab is added only when the storage result status check reports
			// success.
			if (StorageResultUtils.GetStorageResultStatus(ControlsViewModel.Brinotia.CalculatedProblem, _detailedResults) == StorageResult.StatusEnum.Success)
			{
				viewModels.Add(new AugmentationResultsViewModel(ControlsViewModel.Brinotia.CalculatedProblem, _detailedResults, _optimizationCase.ResultSummary));
			}
			// The electrical tab is always present, so the list is never empty.
			viewModels.Add(new ElectricalViewModel(result));
			// The thermal and hydrogen tabs depend on their totals being non-null, not on their
			// values.
			if (result.AnnualThermalProduction.Total != null)
				viewModels.Add(new ThermalViewModel(result));
			if (result.AnnualHydrogenProduction.TotalHydrogenProduction != null)
				viewModels.Add(new HydrogenViewModel(result.AnnualHydrogenProduction));
			if (result.Generators != null)
			{
				// This flag makes the fuel tab appear once, just before the first non-null
				// generator; a generator array that holds only nulls adds no fuel tab.
				var fuelAdded = false;
				foreach (var generator in result.Generators)
				{
					if (generator == null)
					{
						continue;
					}
					if (!fuelAdded)
					{
						viewModels.Add(new FuelResultsViewModel(result, timeSeries, ControlsViewModel.Brinotia.CalculatedProblem));
						fuelAdded = true;
					}
					viewModels.Add(new GeneratorResultsViewModel(generator, timeSeries, ControlsViewModel.Brinotia.CalculatedProblem));
				}
			}

			// True when any generator that is in the system is cofired with biogas or burns a
			// biofuel. Generator indexes are assumed to line up between the result and the
			// calculated problem.
			var hasCofiredGenerator = result.Generators != null
									  && Enumerable.Range(0, result.Generators.Length)
										  .Any(i => result.HasGenerator[i] && (ControlsViewModel.Brinotia.CalculatedProblem.Generators[i].IsCofiredWithBiogas || ControlsViewModel.Brinotia.CalculatedProblem.Generators[i].FuelResource.BioFuel));
			// PV counts toward renewable penetration only when neither peak shaving nor
			// front-of-the-meter mode is on. Wind, hydro, hydrokinetic, custom components or a
			// cofired generator add the tab in any mode.
			if ((!(StaticBrinotiaBase.ModuleManager.PeakShaving || StaticBrinotiaBase.ModuleManager.FrontOfTheMeter) && result.HasPv.Any(c => c)) || result.HasWindTurbine.Any(c => c) || result.HasHydro || result.HasHydrokinetic || result.HasCustoms.Any(c => c) || hasCofiredGenerator)
			{
				// This tab takes the result problem for SelectedYearIndex, not the year parameter;
				// both are the same in every call made from UpdateViewModels.
				viewModels.Add(new RenewablePenetrationResultsViewModel(result, timeSeries, _optimizationCase.Cases, _detailedResults.ResultProblems[SelectedYearIndex]));
			}

			// Result storage, problem storage and summary storage are read at the same index, so
			// those three arrays must line up.
			for (var i = 0; i < result.Storage.Length; i++)
			{
				if (result.Storage[i] != null)
				{
					viewModels.Add(new StorageResultsViewModel(result.Storage[i], ControlsViewModel.Brinotia.CalculatedProblem.Storage[i], _optimizationCase.ResultSummary.Storage[i], timeSeries, IsMultiYear));
				}
			}

			// PV results, summary PVs and problem PVs are likewise matched by index.
			for (var i = 0; i < result.Pvs.Length; i++)
			{
				if (result.Pvs[i] != null)
				{
					viewModels.Add(new PvResultsViewModel(result.Pvs[i], timeSeries, _optimizationCase.ResultSummary.PVs[i], ControlsViewModel.Brinotia.CalculatedProblem.Pvs[i]));
				}
			}

			foreach (var turbine in result.WindTurbines)
			{
				if (turbine != null)
					viewModels.Add(new WindTurbineResultsViewModel(turbine, timeSeries));
			}

			foreach (var custom in result.Customs)
			{
				if (custom != null)
					viewModels.Add(new CustomResultsViewModel(custom, timeSeries));
			}

			if (result.Grid != null)
				viewModels.Add(new GridResultsViewModel(result.Grid, timeSeries));

			if (result.GridExtension != null)
				viewModels.Add(new GridExtensionResultsViewModel(result));

			if (result.Utility != null)
			{
				// The utility tab uses the same outage choice as UpdateViewModels, and it also
				// needs the base case's results for the same year when a base case exists.
				var noOutages = ResilienceMode && !OutagesCaseSelected;
				var detailedResults = noOutages
					? _optimizationCase.GetNoOutageDetailedResults(ControlsViewModel.Brinotia.CalculatedProblem, CancellationToken.None, LibraryServiceExtensions.ExtensionLibraryPathResolver)
					: _optimizationCase.GetDetailedResults(ControlsViewModel.Brinotia.CalculatedProblem, CancellationToken.None, LibraryServiceExtensions.ExtensionLibraryPathResolver);
				// With no base case these stay null, and a null baseline result is passed to the
				// utility tab.
				var baseDetailedResults = noOutages
					? _baseOptimizationCase?.GetNoOutageDetailedResults(ControlsViewModel.Brinotia.CalculatedProblem, CancellationToken.None, LibraryServiceExtensions.ExtensionLibraryPathResolver)
					: _baseOptimizationCase?.GetDetailedResults(ControlsViewModel.Brinotia.CalculatedProblem, CancellationToken.None, LibraryServiceExtensions.ExtensionLibraryPathResolver);
				// Resilience and multiyear runs take the demand limits for the shown year; other
				// runs use the case-wide summary.
				var demandLimits = ResilienceMode || IsMultiYear
					? detailedResults.ResultSummaries[year].DemandLimits
					: _optimizationCase.ResultSummary.DemandLimits;
				// ViewModels still holds the previous list at this point. If the utility tab was
				// the one selected, its view mode carries over into the new tab; otherwise the
				// mode is 0.
				var viewMode = ViewModels != null && SelectedViewModelIndex >= 0 && SelectedViewModelIndex < ViewModels.Count && ViewModels[SelectedViewModelIndex] is UtilityResultsViewModel m ? m.ViewMode : 0;
				viewModels.Add(new UtilityResultsViewModel(result, timeSeries, _optimizationCase, noOutages, baseDetailedResults?.ResultModels[year], demandLimits, year, viewMode));
			}

			if (result.Converter != null)
				viewModels.Add(new ConverterResultsViewModel(result.Converter, timeSeries));
			if (result.Boiler != null)
				viewModels.Add(new BoilerResultsViewModel(result.Boiler, timeSeries));
			if (result.ThermalLoadController != null)
				viewModels.Add(new TlcResultsViewModel(result.ThermalLoadController, timeSeries));
			if (result.Hydro != null)
				viewModels.Add(new HydroResultsViewModel(result.Hydro, timeSeries));
			if (result.Hydrokinetic != null)
				viewModels.Add(new HydrokineticResultsViewModel(result.Hydrokinetic, timeSeries));
			if (result.Electrolyzer != null)
				viewModels.Add(new ElectrolyzerResultsViewModel(result.Electrolyzer, timeSeries));
			if (result.HydrogenTank != null)
				viewModels.Add(new HydrogenTankResultsViewModel(result.HydrogenTank, timeSeries));
			if (result.Reformer != null)
				viewModels.Add(new ReformerResultsViewModel(result.Reformer, timeSeries));
			if (ResilienceMode)
			{
				// Gets both the no-outage and the outage results so the tab can compare them for
				// the shown year.
				viewModels.Add(new ResiliencyResultsViewModel(NoOutagesDetailedResults, _detailedResults, year));
			}
			if (result.HasReliabilityOutages)
			{
				viewModels.Add(new ReliabilityResultsViewModel(result, _detailedResults.ResultProblems[year], timeSeries, year));
			}

			if (!StaticBrinotiaBase.ModuleManager.FrontOfTheMeter)
			{
				viewModels.Add(new EmissionsResultsViewModel(result));
			}

			// Kept in a variable because the demand response tab below takes it as input.
			EvChargingResultsViewModel evChargingResultsViewModel = null;
			if (ControlsViewModel.Brinotia.CalculatedProblem.EvChargers.Any())
			{
				// Receives the outage selection and the year so its data follows the same choices
				// as the other tabs.
				evChargingResultsViewModel = new EvChargingResultsViewModel(_optimizationCase, OutagesCaseSelected, year);
				viewModels.Add(evChargingResultsViewModel);
			}

			if (ControlsViewModel.Brinotia.CalculatedProblem.SimulationParameters.DemandResponseEvents.Any())
			{
				viewModels.Add(new DemandResponseResultsViewModel(result, timeSeries, _detailedResults.ResultProblems[year], year, OutagesCaseSelected, evChargingResultsViewModel));
			}

			// A null market array gives zero iterations. Market definitions are read from Problem,
			// while the results come from the result model.
			for (var i = 0; i < (result.RegulationMarkets?.Length ?? 0); i++)
			{
				viewModels.Add(new RegulationMarketResultsViewModel(ControlsViewModel.Brinotia.Problem.RegulationMarkets[i], result.RegulationMarkets[i], timeSeries));
			}

			// The property is assigned once with the finished list, which raises a single change
			// notification.
			ViewModels = new List<ControlsViewModel>(viewModels);
		}

		/// <summary>
		/// Warnings come from the case result, not from the shown year, so they do not change with
		/// the selectors.
		/// </summary>
		public bool HasWarnings => _optimizationCase.Result.Warnings.Count > 0;

		public string Warnings => string.Join("\n", _optimizationCase.Result.Warnings);

		public ICommand ReportCommand { get; set; }
		/// <summary>
		/// Builds the report context and then opens the reporting wizard. It needs a base case, and
		/// asks for one first if none was given.
		/// </summary>
		private void SaveResultsDetailsReport()
		{
			ReportContext context = null;
			try
			{
				// Without a base case the user picks one in a modal dialog; closing it without a
				// choice ends the command.
				if (_baseOptimizationCase == null)
				{
					var viewModel = new BaseCaseSelectorViewModel(_sensitivityCase, _baseOptimizationCase, false);
					new BaseCaseSelectorWindow { DataContext = viewModel }.ShowDialog();
					if (viewModel.SelectedOptimizationCase == null)
					{
						return;
					}

					// Stored in the field, so later reports and tab rebuilds use this base case
					// without asking again.
					_baseOptimizationCase = viewModel.SelectedOptimizationCase;
				}

				// The economics comparison is refreshed against the chosen base case before the
				// report context reads it.
				_optimizationCase.UpdateCompareEconomics(ControlsViewModel.Brinotia.CalculatedProblem, _sensitivityCase, _baseOptimizationCase, LibraryServiceExtensions.ExtensionLibraryPathResolver, false);
				context = new ReportContext(ControlsViewModel.Brinotia, _optimizationCase, _baseOptimizationCase, _sensitivityCase);
			}
			catch (Exception ex)
			{
				// Any failure while preparing the report is shown to the user and ends the command
				// before the wizard opens.
				MessageBox.Show("Couldn't create the report:\n" + ex.Message + "\nPlease contact support at support@vendor.example.", "Create Proposal Error", MessageBoxButton.OK);
				return;
			}

			// The wizard starts only after a context was built, and its completion callback does
			// nothing here.
			ReportingWizardViewModel.StartWizard(context, b => { });
		}

		public ICommand CopyResultsToClipboardCommand { get; set; }

		private void CopyResultsToClipboard()
		{
			// Copies the whole case's tabular results, independent of the year and outage
			// selectors.
			var tabularhelper = new TabularExportUtils(ControlsViewModel.Brinotia.CalculatedProblem, _optimizationCase, ControlsViewModel.Brinotia.FileName);
			tabularhelper.CopyResultsToClipboard();
			MessageBox.Show("Copied results data to clipboard.");
		}

		private void Cleanup()
		{
			// Runs when the window's close command fires and releases the case's resources through
			// its own Cleanup.
			_optimizationCase?.Cleanup();
		}

		public ICommand CloseWindowCommand { get; private set; }

		public ICommand ShowMultiyearPlotCommand { get; private set; }

		public ICommand ShowTimeSeriesPlotCommand { get; private set; }

		public ICommand ShowTimeSeriesScatterPlotCommand { get; private set; }

		public ICommand ShowTimeSeriesDeltaPlotCommand { get; private set; }

		public ICommand ShowTimeSeriesTableCommand { get; private set; }

		public ICommand ExportTimeSeriesCommand { get; private set; }

		public ICommand ExportDispatchLogCommand { get; private set; }

		/// <summary>
		/// Builds one-value-per-year series from every year's result model and opens a modeless
		/// plot window starting at year 0.
		/// </summary>
		private void ShowMultiYearPlot()
		{
			Dictionary<string, ITimeSeries> multiyear;
			Dictionary<string, ITimeSeries> multiyear2;
			// In resilience mode the first series set is the no-outage one and the second is the
			// outage one; the combo index tells the plot which to show first.
			if (ResilienceMode)
			{
				multiyear = BuildMultiyearSeries(NoOutagesDetailedResults.ResultModels);
				multiyear2 = BuildMultiyearSeries(_detailedResults.ResultModels);
			}
			else
			{
				multiyear = BuildMultiyearSeries(_detailedResults.ResultModels);
				multiyear2 = null;
			}
			
			var detailedResultsViewModel = new TimeSeriesViewModel(multiyear, multiyear2, OutagesComboBoxIndex, 0, true);
				new TimeSeriesWindow
			{
					DataContext = detailedResultsViewModel,
					Owner = Application.Current.MainWindow
				}
				.Show();
		}

		/// <summary>
		/// Does this model support dispatch logs?
		/// </summary>
		public bool SupportsDispatchLog => _detailedResults.ResultProblems
			?.FirstOrDefault()
			?.Controllers.FirstOrDefault()?.SupportsDispatchLog == true;

		/// <summary>
		/// Run the simulation with dispatch log on a background thread with progress indicatior, then returns the result
		/// </summary>
		private List<DispatchLog> GenerateDispatchLogFunction(bool disableOutages)
		{
			// Runs the dispatch-log simulation in a cancellable, indeterminate progress dialog and
			// returns one log per year. The no-outage variant is used only in resilience mode when
			// outages are to be disabled.
			return new ProgressDialog
			{
				Owner = Application.Current.MainWindow,
				Label = "Calculating",
				IsCancellable = true,
				IsIndeterminate = true
			}
			.Execute(
				(ct, p) =>
						ResilienceMode & disableOutages ?
						_optimizationCase.GetNoOutageDispatchLog(ControlsViewModel.Brinotia.CalculatedProblem, LibraryServiceExtensions.ExtensionLibraryPathResolver) :
						_optimizationCase.GetDispatchLog(ControlsViewModel.Brinotia.CalculatedProblem, LibraryServiceExtensions.ExtensionLibraryPathResolver)
				);
		}

		/// <summary>
		/// Combine multiple years of result time series objects into a multi-year result set
		/// </summary>
		public static Dictionary<string, ITimeSeries> BuildMultiyearSeries(IList<ResultModel> results)
		{
			// Returns an empty dictionary for null or empty input, so callers never get null.
			var rv = new Dictionary<string, ITimeSeries>();

			if (results == null || results.IsEmpty())
				return rv;

			// Each list element is one year's result model, and Scan reads the same properties
			// across all of them.
			rv = Scan((results.Cast<object>().ToList()));

			return rv;
		}

		/// <summary>
		/// Walks the properties of objects[0]'s type with reflection. Each list entry is the same
		/// object for a different year, so each attributed number becomes one series with a value
		/// per year, and nested objects are walked recursively.
		/// </summary>
		private static Dictionary<string, ITimeSeries> Scan(IList<object> objects)
		{
			var rv = new Dictionary<string, ITimeSeries>();

			// Strings stop the walk so their characters are never scanned as a collection of
			// objects.
			if (objects.Count == 0 || objects[0] == null || objects[0] is string)
				return rv;

			// Named containers put their name in front of every series key; unnamed ones give an
			// empty prefix, so keys then begin with a space.
			var containerName = (objects[0] as ResultNamedObject)?.Name ?? "";

			var type = objects[0].GetType();
			var properties = type.GetProperties();

			foreach (var property in properties)
			{
				// The ignore attribute takes precedence over the result attribute.
				if (IsResultVariableIgnored(property))
					continue;
				if (IsResultVariable(property))
				{
					var variables = objects.Select(property.GetValue).ToList();
					var attr = property.GetCustomAttribute<MultiYearResultAttribute>();
					// A result attribute can also mark itself as ignored, which skips the property
					// like the ignore attribute does.
					if (attr.Ignore)
					{
						continue;
					}

					// For a collection property, item i of every year's collection forms one
					// series suffixed with i+1. Example: container "Gen", name "Output" and the
					// first item give "Gen Output 1". The first year's collection sets how many
					// items are read.
					if (variables[0] is IEnumerable)
					{
						var vs = ((IEnumerable<object>)variables[0]).ToList();
						for (var i = 0; i < vs.Count; i++)
						{
							var vs2 = variables.Select(x => ((IEnumerable<object>)x).ToList().ElementAt(i)).ToList();
							AddScalarResult(vs2, $"{containerName} {attr.Name} {i + 1}", attr.Id, attr.Units, rv, attr.ExtensionResult);
						}
					}
					else
						AddScalarResult(variables, containerName + " " + attr.Name, attr.Id, attr.Units, rv, attr.ExtensionResult);
				}
				else
				{
					// Unattributed properties are only walked when every year's object exists,
					// because GetValue is then called on each of them.
					if (objects.Any(obj => obj == null))
						continue;
					var variables = objects.Select(property.GetValue).ToList();
					if (variables[0] == null)
						continue;
					if (variables[0] is IEnumerable)
					{
						// Collections that are not sequences of reference-typed items give null
						// here and are skipped, and so are empty ones.
						var list = (variables[0] as IEnumerable<object>)?.ToList();

						if (list == null || list.Count == 0)
							continue;

						foreach (var i in Enumerable.Range(0, list.Count))
						{
							if (list[i] == null)
								continue;

							// Only class-typed items are walked further; value types and nulls at
							// this index are skipped.
							if (!list[i].GetType().IsClass)
								continue;

							// Missing items in shorter years become null, and the recursive call
							// returns nothing if the first year's item is null.
							Scan(variables.Select(val => ((IEnumerable<object>)val).ElementAtOrDefault(i)).ToList())
							.ForEach(e => AddSafe(rv, e));
						}
					}
					else
					{
						// Value-typed properties without the result attribute hold no series and
						// are skipped.
						if (!variables[0].GetType().IsClass)
							continue;

						// Nested results are merged in property order; on a key clash the first
						// series kept wins.
						Scan(variables.ToList())
						.ForEach(e => AddSafe(rv, e));
					}
				}
			}

			return rv;
		}

		private static void AddSafe<TK, TV>(Dictionary<TK, TV> d, KeyValuePair<TK, TV> kvp)
		{
			// Duplicate keys are traced and dropped instead of throwing, so the first series added
			// under a name is kept.
			if (d.ContainsKey(kvp.Key))
			{
				Trace.WriteLine($"Dictionary already contains key {kvp.Key}. Skipping...");
				return;
			}

			d.Add(kvp.Key, kvp.Value);
		}

		private static bool IsResultVariable(PropertyInfo property)
		{
			return Attribute.IsDefined(property, typeof(MultiYearResultAttribute));
		}

		private static bool IsResultVariableIgnored(PropertyInfo property)
		{
			return Attribute.IsDefined(property, typeof(MultiYearResultIgnoreAttribute));
		}

		private static void AddScalarResult(List<object> variables, string name, string id, string units, Dictionary<string, ITimeSeries> rv, bool extensionResult = false)
		{
			// Only Quantity and decimal values become series; any other type is dropped silently.
			// The type check uses the first year's value.
			if (variables[0] is Quantity)
			{
				var values2 = variables.Select(r => ((Quantity)r).Value).ToList();

				// A series that is zero in every year is left out. Example: [0, 0, 0] is dropped,
				// while [0, 5, 0] is kept.
				if (values2.All(v => v == decimal.Zero))
					return;

				var q = (Quantity)variables[0];
				// Extension results add the quantity's own name, for example "Gen Output: Fuel",
				// so different extension quantities under one attribute keep distinct keys.
				var name2 = extensionResult ? $"{name}: {q.Name}" : name;
				AddMultiyearTimeSeriesToDictionary(rv, name2, id, units, values2);
			}
			else if (variables[0] is decimal)
			{
				var values2 = variables.Select(r => (decimal)r).ToList();
				
				if (values2.All(v => v == decimal.Zero))
					return;

				AddMultiyearTimeSeriesToDictionary(rv, name, id, units, values2);
			}
			else
			{
				return;
			}
		}

		private static void AddMultiyearTimeSeriesToDictionary(Dictionary<string, ITimeSeries> rv, string name, string id, string units, List<decimal> values)
		{
			// Wraps the per-year values in a series with one point per list entry; its name also
			// serves as the dictionary key.
			AddSafe(rv, new KeyValuePair<string,ITimeSeries>(name, new SimpleTimeSeries(values, 525600, name, id, units, 1)));
		}

		/// <summary>
		/// Opens a modeless plot of every year's time series, with the selected year and outage
		/// option as the starting view.
		/// </summary>
		private void ShowTimeSeriesPlot()
		{
			IDictionary<string, IReadOnlyList<ITimeSeries>> tss;
			IDictionary<string, IReadOnlyList<ITimeSeries>> tss2;
			if (ResilienceMode)
			{
				tss = TimeSeriesPlotUtils.CombineTimeSeries(NoOutagesDetailedResults.TimeSeries);
				tss2 = TimeSeriesPlotUtils.CombineTimeSeries(_detailedResults.TimeSeries);
			}
			else
			{
				tss = TimeSeriesPlotUtils.CombineTimeSeries(_detailedResults.TimeSeries);
				tss2 = null;
			}
			

			// The dispatch log generator is handed to the plot only when the first controller
			// supports dispatch logs.
			var detailedResultsViewModel = SupportsDispatchLog
				? new TimeSeriesViewModel(tss, tss2, OutagesComboBoxIndex, SelectedYearIndex, dispatchLogFunction: GenerateDispatchLogFunction)
				: new TimeSeriesViewModel(tss, tss2, OutagesComboBoxIndex, SelectedYearIndex);
			var detailedResultsWindow = new TimeSeriesWindow
			{
				DataContext = detailedResultsViewModel,
				Owner = Application.Current.MainWindow
			};

			// Each outage-case series gets an extra reference that is released when the window
			// closes, so the series stay usable while the plot is open.
			var tss1 = _detailedResults.TimeSeries.ToList();
			tss1.ForEach(ts => ts.AcquireRef());
			detailedResultsWindow.Closed += (sender, args) => tss1.ForEach(ts => ts.Dispose());
			
			detailedResultsWindow.Show();
		}

		private void ShowTimeSeriesScatterPlot()
		{
			// Like the delta plot and table below, this shows only the selected year and outage
			// option.
			var viewModel = new ScatterPlotViewModel(SelectedTimeSeriesData);
			new ScatterPlotWindow
			{
				DataContext = viewModel,
				Owner = Application.Current.MainWindow
			}
			.Show();
		}

		private void ShowTimeSeriesDeltaPlot()
		{
			var viewModel = new DeltaPlotViewModel(SelectedTimeSeriesData);
			new DeltaPlotWindow
			{
				DataContext = viewModel,
				Owner = Application.Current.MainWindow
			}
			.Show();
		}

		private void ShowTimeSeriesTable()
		{
			var viewModel = new TimeSeriesTableViewModel(SelectedTimeSeriesData);
			new TimeSeriesTableWindow
			{
				DataContext = viewModel,
				Owner = Application.Current.MainWindow
			}
			.Show();
		}

		private void ExportTimeSeries()
		{
			// Multiyear runs get the options dialog; single-year runs go straight to a file save
			// dialog.
			if (IsMultiYear)
			{
				ExportMultiyear();
				return;
			}
			ExportSingleYearHourly();
		}

		private void ExportMultiyear()
		{
			// The dialog starts at the current year and is told the year count and the simulation
			// time step.
			var vm = new MultiYearExportOptionsViewModel(SelectedYearIndex, _detailedResults.Count, ControlsViewModel.Brinotia.CalculatedProblem.SimulationParameters.SystemControl.TimestepInMinutes);
			var dlg = new MultiYearExportOptionsWindow() { DataContext = vm };

			// A dialog closed without confirmation returns null or false, and both end the export.
			if (!(dlg.ShowDialog() ?? false))
				return;

			string errorMessage;

			var progressDialog = new ProgressDialog
			{
				Owner = Application.Current.MainWindow,
				Label = "Exporting",
				IsCancellable = true,
				IsIndeterminate = false
			};
			// The chosen step picks the CSV writer. Each writer runs inside the progress dialog
			// and returns an error message, which is empty on success.
			switch (vm.Step)
			{
				case StepSizes.SimulationTimeStep:
					// With "all years" selected the whole multiyear series is written with its
					// start year; otherwise only the year chosen in the dialog is written.
					errorMessage = progressDialog.Execute((ct, p) =>
					{
						// Multiyear
						if (vm.AllYears)
							return CsvExtensions.ExportTimeseriesCsv(_optimizationCase.GetMultiyearTimeSeries(ControlsViewModel.Brinotia.CalculatedProblem, LibraryServiceExtensions.ExtensionLibraryPathResolver), vm.Filename, vm.StartYear, ct, p);
						// single year
						return CsvExtensions.ExportTimeseriesCsv(_optimizationCase.GetTimeSeries(ControlsViewModel.Brinotia.CalculatedProblem, LibraryServiceExtensions.ExtensionLibraryPathResolver, vm.SelectedYearIndex), vm.Filename, ct, p);
					});
					break;
				case StepSizes.Monthly:
					errorMessage = progressDialog.Execute((ct, p) =>
					{
						// Multiyear
						if (vm.AllYears)
							return CsvExtensions.ExportTimeseriesMonthlyCsv(_optimizationCase.GetMultiyearTimeSeries(ControlsViewModel.Brinotia.CalculatedProblem, LibraryServiceExtensions.ExtensionLibraryPathResolver), vm.StartYear, vm.Filename, ct, p);
						// single year
						return CsvExtensions.ExportTimeseriesMonthlyCsv(_optimizationCase.GetTimeSeries(ControlsViewModel.Brinotia.CalculatedProblem, LibraryServiceExtensions.ExtensionLibraryPathResolver, vm.SelectedYearIndex), vm.Filename, ct, p);
					});
					break;
				case StepSizes.Yearly:
					// Yearly export always covers every year, using the same per-year series as
					// the multiyear plot.
					errorMessage = progressDialog.Execute((ct, p) =>
					{
						// Multiyear only
						var yearlydata = BuildMultiyearSeries(_detailedResults.ResultModels);
						return CsvExtensions.ExportTimeseriesYearlyCsv(yearlydata, vm.StartYear, vm.Filename, ct, p);
					});
					break;
				// An unknown step size ends the export without writing or showing anything.
				default:
					return;
			}

			if (!errorMessage.IsEmpty())
			{
				MessageBox.Show(errorMessage, "File write error", MessageBoxButton.OK);
			}
			else
			{
				// The file is opened only when writing succeeded and the user asked for it.
				if (vm.OpenFile)
					Process.Start(vm.Filename);
			}
		}

		private void ExportSingleYearHourly()
		{
			var dialog = new SaveFileDialog
			{
				Title = RalbeTro.Properties.Resources.ResultDetailViewModel_ExportTimeSeries_Save_CSV_File,
				Filter = RalbeTro.Properties.Resources.ResultDetailViewModel_ExportTimeSeries_CSV_Files____csv____csv,
				DefaultExt = ".csv"
			};
			if (!(dialog.ShowDialog() ?? false))
				return;

			var errorMessage = new ProgressDialog
			{
				Owner = Application.Current.MainWindow,
				Label = "Exporting",
				IsCancellable = true,
				IsIndeterminate = false
			}
			.Execute((ct, p) => CsvExtensions.ExportTimeseriesCsv(SelectedTimeSeriesData, dialog.FileName, ct, p));

			if (errorMessage.IsEmpty())
				return;

			MessageBox.Show(errorMessage, "File write error", MessageBoxButton.OK);
		}

		private void ExportDispatchLog()
		{
			var dlg = new SaveFileDialog()
			{
				Title = "Save dispatch text log",
				Filter = "Text Files (*.txt)|*.txt",
				DefaultExt = ".txt"
			};

			if (!(dlg.ShowDialog() ?? false))
				return;

			try
			{
				// Logs are generated for all years and then indexed by the selected year; the
				// no-outage log is used only in resilience mode with "No outage" selected.
				var dispatchLog = GenerateDispatchLogFunction(ResilienceMode && !OutagesCaseSelected)[SelectedYearIndex];
				var dispatchLogExportContext = new DispatchLogExportContext
				{
					ExportFilename = dlg.FileName,
					BrinotiaFilename = ControlsViewModel.Brinotia.FileName,
					OptimizationCase = _optimizationCase,
					CalculatedProblem = ControlsViewModel.Brinotia.CalculatedProblem,
					SensitivityVariables = SensitivityVariables
				};
				// Only IOException is caught below; other failures from generating or writing the
				// log propagate.
				dispatchLog.ExportLog(dispatchLogExportContext, CancellationToken.None, null);
			}
			catch (System.IO.IOException ex)
			{
				MessageBox.Show(ex.Message, "File write error", MessageBoxButton.OK);
			}
		}

		/// <summary>
		/// Cache for ArchitectureHeader; once built it is never rebuilt, which holds because Result
		/// does not change after construction.
		/// </summary>
		private List<string> _architectureHeader = null;

		public List<string> ArchitectureHeader
		{
			get
			{
				if (_architectureHeader != null)
				{
					return _architectureHeader;
				}
				// Result is null only when construction was cancelled; this case returns null and
				// leaves the cache unset.
				if (Result == null)
				{
					return null;
				}

				var items = new List<string>();

				items.Add("System Architecture:");


				// Multi-instance components come first, in the order PV, custom, wind, generator
				// and storage, with null slots skipped.
				foreach (var pv in Result.SystemArchitecture.Pvs)
				{
					if (pv == null)
						continue;

					items.Add(ArchitectureItemToString(pv));
				}

				foreach (var custom in Result.SystemArchitecture.Customs)
				{
					if (custom == null)
						continue;

					items.Add(ArchitectureItemToString(custom));
				}

				foreach (var turbine in Result.SystemArchitecture.WindTurbines)
				{
					if (turbine == null)
						continue;

					items.Add(ArchitectureItemToString(turbine));
				}

				foreach (var genset in Result.SystemArchitecture.Generators)
				{
					if (genset == null)
						continue;

					items.Add(ArchitectureItemToString(genset));
				}

				foreach (var storage in Result.SystemArchitecture.Storage)
				{
					if (storage == null)
						continue;

					items.Add(ArchitectureItemToString(storage));
				}

				// Single components are listed only when sized; the grid is listed when it has a
				// name.
				if (Result.SystemArchitecture.Converter.Size != null)
				{
					items.Add(ArchitectureItemToString(Result.SystemArchitecture.Converter));
				}

				if (Result.SystemArchitecture.Grid.Name != null)
				{
					items.Add(ArchitectureItemToString(Result.SystemArchitecture.Grid));
				}

				if (Result.SystemArchitecture.Hydro.Size != null)
				{
					items.Add(ArchitectureItemToString(Result.SystemArchitecture.Hydro));
				}

				if (Result.SystemArchitecture.Hydrokinetic.Size != null)
				{
					items.Add(ArchitectureItemToString(Result.SystemArchitecture.Hydrokinetic));
				}

				if (Result.SystemArchitecture.ThermalLoadController.Size != null)
				{
					items.Add(ArchitectureItemToString(Result.SystemArchitecture.ThermalLoadController));
				}

				if (Result.SystemArchitecture.Electrolyzer.Size != null)
				{
					items.Add(ArchitectureItemToString(Result.SystemArchitecture.Electrolyzer));
				}

				if (Result.SystemArchitecture.HydrogenTank.Size != null)
				{
					items.Add(ArchitectureItemToString(Result.SystemArchitecture.HydrogenTank));
				}

				if (Result.SystemArchitecture.Reformer.Size != null)
				{
					items.Add(ArchitectureItemToString(Result.SystemArchitecture.Reformer));
				}

				if (Result.SystemArchitecture.Utility.Size != null)
				{

					// A utility of size exactly 1.0 is shown by its abbreviation alone; any other
					// size is shown with its numbers.
					items.Add(Result.SystemArchitecture.Utility.Size.Value != 1.0m
						? ArchitectureItemToString(Result.SystemArchitecture.Utility)
						: Result.SystemArchitecture.Utility.Abbreviation);
				}

				// The dispatch strategy is listed unless peak shaving is on.
				if (!StaticBrinotiaBase.ModuleManager.PeakShaving)
				{
					items.Add(Result.SystemArchitecture.Strategy.ToString());
				}

				if (Result.EfficiencyLoad1)
					items.Add(RalbeTro.Properties.Resources.ResultDetailViewModel_ArchitectureHeader_Primary_Load_1_Efficiency);
				if (Result.EfficiencyLoad2)
					items.Add(RalbeTro.Properties.Resources.ResultDetailViewModel_ArchitectureHeader_Primary_Load_2_Efficiency);

				_architectureHeader = items;
				return _architectureHeader;
			}
		}

		/// <summary>
		/// Alternative metrics are shown in front-of-the-meter mode.
		/// </summary>
		public bool ShowAlternativeMetrics => StaticBrinotiaBase.ModuleManager.FrontOfTheMeter;

		/// <summary>
		/// These metrics come from the case's overall summary, so they do not change with the year
		/// or outage selectors.
		/// </summary>
		public decimal NetPresentCost => (decimal)_optimizationCase.ResultSummary.NetPresentCost;

		public decimal CostOfEnergy => (decimal)_optimizationCase.ResultSummary.CostOfEnergy;

		public decimal OperatingCost => (decimal)_optimizationCase.ResultSummary.OperatingCost;

		public decimal NetPresentValue => (decimal)_optimizationCase.ResultSummary.NetPresentValue;

		public decimal AnnualIncome => (decimal)_optimizationCase.ResultSummary.AnnualProfit;

		/// <summary>
		/// Scales the cost of energy by 1000; for example, 0.12 becomes 120.
		/// </summary>
		public decimal CostOfEnergyMwh => (decimal)_optimizationCase.ResultSummary.CostOfEnergy * 1000;

		private static string ArchitectureItemToString(ArchitectureItem item)
		{
			// Example: Name "PV", Size 100, Extra 50 gives "PV (100.000/50.000)", where the number
			// format comes from BrinotiaNumberFormatter.
			return item.Size == null
				? item.Name
				: item.Name + " (" +
				string.Format(new HomerNumberFormatter(), "{0:N3}", item.Size) +
				(item.Extra == null ? "" : "/" + string.Format(new HomerNumberFormatter(), "{0:N3}", item.Extra)) + ")";
		}
	}
}
