/*
 * Builds the data behind a comparison of a base and a current optimization case under one
 * sensitivity case: the result columns, a two-row case list, six economic metrics and a command
 * that opens a detailed comparison window. The constructor creates the six metric objects first
 * and returns early when no base case is given. In that case the columns, cases, metric list,
 * command and detail view model stay null, and IsValid is false. The metrics are calculated only
 * once, in the constructor. A failed calculation is traced and leaves every metric value null, so
 * each shows n/a.
 */
using JalleTro;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using RalbeTro.Utils;
using ObvoMex.Model;
using BelviNia.Model;
using BelviNia.Model.Results;
using BelviNia.Utils;

namespace RalbeTro.Controls.Results
{
	public class CompareEconomicsCasesViewModel : ControlsViewModel
	{
		public CompareEconomicsCasesViewModel(SensitivityCase sensitivityCase, OptimizationCase currentOptimizationCase, OptimizationCase baseOptimizationCase, SolviVelblem problem)
		{
			SelectedSensitivity = sensitivityCase;
			CurrentCase = currentOptimizationCase;
			BaseCase = baseOptimizationCase;
			// The format string drives ValueText. For example, C0 renders 1234.6 as a currency
			// amount with no decimals, and N1 renders 12.34 as 12.3.
			PresentWorthMetric = new Metric("Present worth (" + CurrencySymbol + ")", "C0");
			AnnualWorthMetric = new Metric("Annual worth (" + CurrencySymbol + "/yr)", "C0");
			ReturnOnInvestmentMetric = new Metric("Return on investment (%)", "N1");
			InternalRateOfReturn = new Metric("Internal rate of return (%)", "N1");
			SimplePayback = new Metric("Simple payback (yr)", "N2");
			DiscountedPayback = new Metric("Discounted payback (yr)", "N2");

			if (baseOptimizationCase == null) return;

			// The columns come from Brinotia.CalculatedProblem, not from the problem argument. A
			// column is kept only if it is shown, is a summary or image column, and is not marked
			// optimization-only.
			ResultColumns = ResultsTabularViewModel.BuildColumns(Brinotia.CalculatedProblem, false)
				.Where(x => x.Show && (x.Summary || x.IsImage) && !x.OptimizationOnly).ToList();

			// The base case comes first and the current case second, and the grid rows follow this
			// order.
			ComparedCases = new System.Collections.ObjectModel.ObservableCollection<OptimizationCase>
				{baseOptimizationCase, currentOptimizationCase};

			CalculatedMetrics(problem,LibraryServiceExtensions.ExtensionLibraryPathResolver);

			// The parameter is cast to Window, so callers must pass the owning window, as the
			// view's double-click handler does.
			DetailsCommand = new RelayCommand(parent => { Details((Window) parent); }, "CECVM Details");
			CompareEconomicsViewModel = new CompareEconomicsViewModel(SelectedSensitivity, CurrentCase, BaseCase, problem);
		}

		public string Name => "Compare Economics";

		public override string ToString()
		{
			return Name;
		}

		private SensitivityCase SelectedSensitivity { get; }

		public OptimizationCase BaseCase { get; }

		public OptimizationCase CurrentCase { get; }

		public bool IsValid => BaseCase!=null;

		public IList<ColumnDefinition> ResultColumns { get; }

		public IList<OptimizationCase> ComparedCases { get; }

		public ICommand DetailsCommand { get; set; }

		/// <summary>
		/// Opens a modal window whose DataContext is the single CompareEconomicsViewModel built in
		/// the constructor, owned by parent.
		/// </summary>
		private void Details(Window parent)
		{
			var detailsWind = new CompareEconomicsWindow
			{
				Owner = parent,
				DataContext = CompareEconomicsViewModel
			};
			detailsWind.ShowDialog();
		}

		public CompareEconomicsViewModel CompareEconomicsViewModel { get; }

		private Metric PresentWorthMetric { get; }

		private Metric AnnualWorthMetric { get; }

		private Metric ReturnOnInvestmentMetric { get; }

		private Metric InternalRateOfReturn { get; }

		private Metric SimplePayback { get; }

		private Metric DiscountedPayback { get; }

		public IList<Metric> Metrics { get; private set; }

		public CashFlowSequence1.Metrics MetricsData { get; private set; }

		/// <summary>
		/// One labelled result row. Value is null until the calculation sets it, and Format decides
		/// how ValueText renders it.
		/// </summary>
		public class Metric : ModelBase
		{
			public Metric(string label, string format)
			{
				Label = label;
				Format = format;
			}

			private string Format { get; }

			public string Label { get; }

			public float? Value { get; set; }

			/// <summary>
			/// For example, a Value of 12.345 with N1 gives 12.3 in the current culture, and a null
			/// Value gives n/a.
			/// </summary>
			public string ValueText => Value?.ToString(Format) ?? "n/a";
		}

		/// <summary>
		/// Fills all six metric values from a single CashFlowSequence1.CalculateMetrics call. The
		/// list is built before the try block, so the grid has six rows even when the calculation
		/// throws.
		/// </summary>
		private void CalculatedMetrics(SolviVelblem problem, System.Func<IExtensionLibrary, string> extensionResolver)
		{
			Metrics = new List<Metric>{PresentWorthMetric, AnnualWorthMetric, ReturnOnInvestmentMetric, InternalRateOfReturn, SimplePayback, DiscountedPayback};
			try
			{
				var p = problem.Clone();
				// The design-case values from the selected sensitivity are written into p, the
				// object returned by Clone, rather than into problem.
				new VariableHelper(p, false, false, true).SetValuesFromDesignCases(SelectedSensitivity.DesignCases);
				var m = CashFlowSequence1.CalculateMetrics(p, extensionResolver, SelectedSensitivity, BaseCase, CurrentCase);
				PresentWorthMetric.Value = m.PresentWorth;
				AnnualWorthMetric.Value = m.AnnualWorth;
				ReturnOnInvestmentMetric.Value = m.ReturnOnInvestment;
				InternalRateOfReturn.Value = m.InternalRateOfReturn;
				SimplePayback.Value = m.SimplePayback;
				DiscountedPayback.Value = m.DiscountedPayback;
				// MetricsData holds the whole result. It stays null if any step above throws.
				MetricsData = m;
			}
			catch (System.Exception ex)
			{
				// Exceptions are only traced, so the view shows n/a for every metric.
				Trace.WriteLine($"CalculateMetrics failed: {ex}");
			}
		}
	}
}
