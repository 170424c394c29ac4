/*
 * Backs the utility-cost results view: the current tariff summary, an optional comparison against
 * a base result, a cost bill view model, a monthly summary, rate grids and optional demand-limit
 * details. When a base result is given, the constructor builds seven charge rows comparing base
 * and current totals. Four boolean flags choose the display mode. The constructor sets one of them
 * from initialViewMode, and ViewMode maps the flags back to a number. The monthly graph and
 * monthly table flags are also pushed into the cost view model. A command opens a modal
 * disaggregated window bound to this same instance.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using RalbeTro.Controls.Design.UtilityDesign;
using BelviNia.Model;
using BelviNia.Model.Results;
using BelviNia.Model.TimeSeries;
using JalleTro;

namespace RalbeTro.Controls.Results
{
	public class UtilityResultsViewModel : ControlsViewModel
	{
		private readonly ResultUtility _utility;
		private readonly TimeSeriesData _timeseries;
		private readonly ResultModel _baseCase;
		private bool _annual;
		private bool _monthlyGraph;
		private bool _monthlyTable;
		private bool _demandLimits;
		private DemandLimitsViewModel _demandLimitsViewModel;

		private string _consumptionKey = "Total Consumption Rate";
		private string _demandKey = "Total Demand Rate";

		/// <summary>
		/// Sets nothing, so Name, the command and every view model are null.
		/// </summary>
		public UtilityResultsViewModel()
		{
		}

		public UtilityResultsViewModel(ResultModel rm,
			TimeSeriesData timeseries, OptimizationCase optimizationCase, bool useNoOutageResults,
			ResultModel baseResultModel, IList<float> demandLimits, int year, int initialViewMode = 0)
		{
			_utility = rm.Utility;
			_timeseries = timeseries;

			_baseCase = baseResultModel;

			Name = "Utility";
			ShowDisaggregatedCommand = new RelayCommand(ShowDisaggregated, "URVM disaggregated");

			CompareViewModels = new List<UtilityCompareViewModel>();
			if (baseResultModel != null)
			{
				// This must run after _utility and _baseCase are assigned, because Tariff and
				// BaseTariff read them.
				var cur = Tariff.Summary;
				var @base = BaseTariff.Summary;

				CompareViewModels.Add(new UtilityCompareViewModel {Name = "Consumption Charge", Base = @base.TotalConsumptionCharge, Current = cur.TotalConsumptionCharge});
				CompareViewModels.Add(new UtilityCompareViewModel { Name = "Demand Charge", Base = @base.TotalDemandCharge, Current = cur.TotalDemandCharge });
				CompareViewModels.Add(new UtilityCompareViewModel { Name = "Demand Response", Base = @base.TotalDemandResponseCredit, Current = cur.TotalDemandResponseCredit });
				CompareViewModels.Add(new UtilityCompareViewModel { Name = "Fixed Rate", Base = @base.TotalFixedRate, Current = cur.TotalFixedRate });
				CompareViewModels.Add(new UtilityCompareViewModel { Name = "Minimum Rate", Base = @base.TotalMinimumRate, Current = cur.TotalMinimumRate });
				CompareViewModels.Add(new UtilityCompareViewModel { Name = "Taxes", Base = @base.TotalTaxes, Current = cur.TotalTaxes });
				CompareViewModels.Add(new UtilityCompareViewModel { Name = "Total", Base = @base.TotalCost, Current = cur.TotalCost });
			}

			// CostViewModel is created before the view-mode switch because the MonthlyGraph and
			// MonthlyTable setters write into it.
			CostViewModel = new UtilityBillViewModel(UtilityBillViewModel.ComputeCosts(rm, UtilityBillViewModel.CategoryChoices.Costs));

			// The values 0 to 3 select annual, monthly graph, monthly table and demand limits. Any
			// other value sets no flag, and ViewMode then reports 3.
			switch (initialViewMode)
			{
				case 0:
					Annual = true;
					break;
				case 1:
					MonthlyGraph = true;
					break;
				case 2:
					MonthlyTable = true;
					break;
				case 3:
					DemandLimits = true;
					break;
			}

			ResultComplexRateGrid = rm.ComplexGrid;

			// The monthly summary uses the time series' own Year, while the demand-limits view
			// model below gets the year argument.
			UtilityMonthlySummaryViewModel = new UtilityMonthlySummaryViewModel(rm.ComplexGrid, timeseries, timeseries.Year, demandLimits);

			// Without an optimization case, DemandLimitsViewModel stays null and
			// HasDemandLimitsViewModel is false.
			if (optimizationCase != null)
			{
				DemandLimitsViewModel = new DemandLimitsViewModel(optimizationCase, useNoOutageResults, year);
			}
		}

		public ICommand ShowDisaggregatedCommand { get; }
		
		public string Name { get; }

		public override string ToString()
		{
			return Name;
		}

		public ITimeSeries Consumption
		{
			// Returns null instead of throwing when the column is missing.
			get { return _timeseries.Columns.ContainsKey(_consumptionKey) ? _timeseries.Columns[_consumptionKey] : null; }
		}

		public ITimeSeries Demand
		{
			get { return _timeseries.Columns.ContainsKey(_demandKey) ? _timeseries.Columns[_demandKey] : null; }
		}

		public UtilityMonthlySummaryViewModel UtilityMonthlySummaryViewModel { get; }

		public ResultUtility Utility
		{
			get { return _utility; }
		}

		public ResultUtility BaseUtility
		{
			get { return _baseCase?.Utility; }
		}

		public ResultUtility.Result Tariff
		{
			// Only the first tariff result is used, so an empty Results list throws.
			get { return _utility.Results[0]; }
		}

		public ResultUtility.Result BaseTariff
		{
			// Null when no base result was supplied.
			get { return BaseUtility?.Results[0]; }
		}

		public List<UtilityCompareViewModel> CompareViewModels { get; }

		public ResultComplexRateGrid ResultComplexRateGrid { get; }

		public List<ResultComplexRateYear> DemandPrices => ResultComplexRateGrid.DemandPrices;

		public List<ResultComplexRateYear> ConsumptionPrices => ResultComplexRateGrid.ConsumptionPrices;

		public UtilityBillViewModel CostViewModel { get; }

		public bool ShowDemandLimitsTable => UtilityMonthlySummaryViewModel.DemandLimits.Count > 0;

		public bool Annual
		{
			get => _annual;
			set => Set(ref _annual, value);
		}

		public bool MonthlyGraph
		{
			get => _monthlyGraph;
			set
			{
				Set(ref _monthlyGraph, value);
				// The flag is pushed into CostViewModel on every assignment, whatever Set does
				// with it.
				CostViewModel.Graph = _monthlyGraph;
			}
		}

		public bool MonthlyTable
		{
			get => _monthlyTable;
			set
			{
				Set(ref _monthlyTable, value);
				CostViewModel.Table = _monthlyTable;
			}
		}

		public bool DemandLimits
		{
			get => _demandLimits;
			set => Set(ref _demandLimits, value);
		}

		/// <summary>
		/// The flags are checked in order and the first true one wins. For example, Annual and
		/// MonthlyTable both true gives 0, and no flag true gives 3.
		/// </summary>
		public int ViewMode
		{
			get
			{
				if (Annual) return 0;
				if (MonthlyGraph) return 1;
				if (MonthlyTable) return 2;
				return 3;
			}
		}

		private void ShowDisaggregated()
		{
			// The window is bound to this instance, so it shares the same tariff, time series and
			// cost data. Its owner is the application's main window.
			var urw = new UtilityDisaggregatedWindow
			{
				Owner = Application.Current.MainWindow,
				DataContext = this
			};
			urw.ShowDialog();
		}

		public bool HasDemandLimitsViewModel => DemandLimitsViewModel != null;

		public DemandLimitsViewModel DemandLimitsViewModel
		{
			get => _demandLimitsViewModel;
			set => Set(ref _demandLimitsViewModel, value);
		}
	}

	/// <summary>
	/// One row of the base-versus-current charge table.
	/// </summary>
	public class UtilityCompareViewModel
	{
		public string Name { get; set; }
		public decimal Base { get; set; }
		public decimal Current { get; set; }
		/// <summary>
		/// The sign is base minus current. For example, Base 1200 and Current 1000 give 200.
		/// </summary>
		public decimal Difference => Base - Current;
	}
}
