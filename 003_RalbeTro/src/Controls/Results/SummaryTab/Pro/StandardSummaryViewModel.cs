/*
 * Compares the winning system of the sensitivity case with the base case through return metrics,
 * cost comparison columns and a payback callout on the cash-flow chart, and reports whether design
 * tips exist. Construction fills design values, calls UpdateBaseCase and builds annotations, which
 * gives a null callout because no comparison model exists yet. OnCalculatingEconomics(false)
 * creates the comparison model from the case, the winner, the base case and the calculated
 * problem. It then places the callout at the payback year, with its height read from the
 * interpolated cumulative cash flow.
 */
using System.Collections.Generic;
using System.Linq;
using BelviNia.Model;
using BelviNia.Model.Results;
using static BelviNia.Model.Results.ResultSummary;
using BelviNia.Utils;

namespace RalbeTro.Controls.Results.SummaryTab.Pro {
  public class StandardSummaryViewModel : ResultsSummaryViewModel {
    private ChartCalloutAnnotationViewModel _paybackAnnotation;
    private CompareEconomicsViewModel _compareEconomicsViewModel;

    public StandardSummaryViewModel(string sensitivityCaseId, string baseCaseId) : base(sensitivityCaseId, baseCaseId) {
      BuildDesignValues(SensitivityCase.Winner, DesignValues);

      UpdateBaseCase();
      BuildChartAnnotations();
    }

    /// <summary>
    /// Raises three notifications on every call; only the false case replaces the comparison model
    /// and the callout.
    /// </summary>
    public override void OnCalculatingEconomics(bool calculatingEconomics) {
      if (!calculatingEconomics) {
        // Order matters here: the callout is built from this model's Flows and is skipped while
        // the model is null.
        InitCompareEconomicsViewModel();
        BuildChartAnnotations();
      }

      RaisePropertyChanged(nameof(EconomicsMetrics));
      RaisePropertyChanged(nameof(PaybackAnnotation));
      RaisePropertyChanged(nameof(CompareEconomicsViewModel));
    }

    public List<ResultsTableItem> EconomicsMetrics {
      get {
        // A null SensitivityCase gives null values here, but the CostSummary rows below read
        // SensitivityCase and BaseCase with no null check.
        return new List<ResultsTableItem> {
          new ResultsTableItem {
            Name = "IRR",
            Format = "{0:N2}%",
            Value = SensitivityCase?.Winner.ResultSummary.InternalRateOfReturn,
            HelpText = "Help on internal rate of return",
            HelpUrl = "compare_economics.html"
          },
          new ResultsTableItem {
            Name = "ROI",
            Format = "{0:N2}%",
            Value = SensitivityCase?.Winner.ResultSummary.ReturnOnInvestment,
            HelpText = "Help on return on investment",
            HelpUrl = "return_on_investment.html"
          },
          new ResultsTableItem {
            Name = "Simple Payback",
            Format = "{0:N2} yr",
            Value = SensitivityCase?.Winner.ResultSummary.SimplePayback,
            HelpText = "Help on simple payback",
            HelpUrl = "compare_economics.html"
          }
        };
      }
    }

    public List<ResultsTableItem> CostSummary {
      get {
        return new List<ResultsTableItem> {
          new ResultsTableItem {
            Name = "NPC",
            Format = "{0:C}",
            Value = BaseCase.ResultSummary.NetPresentCost,
            Value2 = SensitivityCase.Winner.ResultSummary.NetPresentCost,
            HelpText = "Help on NPC",
            HelpUrl = "net_present_cost.html"
          },
          new ResultsTableItem {
            Name = "Initial Capital",
            Format = "{0:C}",
            Value = BaseCase.ResultSummary.CapitalCost,
            Value2 = SensitivityCase.Winner.ResultSummary.CapitalCost
          },
          new ResultsTableItem {
            Name = "O&M",
            Format = "{0:C}/yr",
            Value = BaseCase.ResultSummary.OperatingCost,
            Value2 = SensitivityCase.Winner.ResultSummary.OperatingCost,
            HelpText = "Help on O&M costs",
            HelpUrl = "operation_and_maintenance_cost.html"
          },
          new ResultsTableItem {
            Name = "LCOE",
            Format = "{0:C}/kWh",
            Value = BaseCase.ResultSummary.CostOfEnergy,
            Value2 = SensitivityCase.Winner.ResultSummary.CostOfEnergy,
            HelpText = "Help on LCOE",
            HelpUrl = "levelized_cost_of_energy.html"
          }
        };
      }
    }

    public decimal ProjectLifeTime => ObjectExtensions.GetVariableValue(x => x.SimulationParameters.Economics.ProjectLifetimeSensitivity, SensitivityCase, ControlsViewModel.Homer.CalculatedProblem);

    public CompareEconomicsViewModel CompareEconomicsViewModel {
      get => _compareEconomicsViewModel;
      private set => Set(ref _compareEconomicsViewModel, value);
    }

    public ChartCalloutAnnotationViewModel PaybackAnnotation {
      get { return _paybackAnnotation; }
      set { Set(ref _paybackAnnotation, value); }
    }

    /// <summary>
    /// Static, so it depends only on ControlsViewModel.DesignPage and not on this instance's case.
    /// </summary>
    public static bool HasTips => ControlsViewModel.DesignPage.HelpfulTips.Count > 0;

    private void InitCompareEconomicsViewModel() {
      CompareEconomicsViewModel = new CompareEconomicsViewModel(SensitivityCase, SensitivityCase.Winner, BaseCase, ControlsViewModel.Homer.CalculatedProblem);
    }

    private void BuildChartAnnotations() {
      // Skipped, and the callout cleared, when there is no simple payback or no comparison model
      // yet.
      if (SensitivityCase.Winner.ResultSummary.SimplePayback.HasValue && CompareEconomicsViewModel != null) {
        // Y is the interpolated cumulative nominal cash flow at the same fractional year used for
        // X.
        PaybackAnnotation = new ChartCalloutAnnotationViewModel {
          XCoordinate = (decimal)SensitivityCase.Winner.ResultSummary.SimplePayback.Value,
          YCoordinate = CashflowInterpolate((decimal)SensitivityCase.Winner.ResultSummary.SimplePayback.Value),
          LeaderWidth = 10,
          LeaderHeight = 50,
          Text = $"Payback: {SensitivityCase.Winner.ResultSummary.SimplePayback:N1} yrs"
        };
      } else {
        PaybackAnnotation = null;
      }
    }

    /// <summary>
    /// Example: moment 6.25 finds year 7, with a year 6 value of -1000 and a year 7 value of 3000,
    /// so the result is 4000 / 1 * 0.25 - 1000 = 0. It throws when Flows repeats a year, when no
    /// year exceeds moment, or when year - 1 has no entry.
    /// </summary>
    private decimal CashflowInterpolate(decimal moment) {
      //Create a dictionary of year and cashflow, then find the first item whose year is greater  than the moment.
      //Record that year, and the year before it. Take the slope of the increase and translate by the difference using
      //retrieved cashflow values.

      var cashflowDict = CompareEconomicsViewModel.Flows.ToDictionary(f => f.Year, f => f.CurrentCumulativeNominal);
      var kvpair = cashflowDict.First(f => f.Key > moment);
      var year = kvpair.Key;
      var prevYear = year - 1;
      var previousValue = cashflowDict[prevYear];
      // year - prevYear is always 1, so the slope is just the one-year change in cumulative flow.
      return (cashflowDict[year] - previousValue) / (year - prevYear) * (moment - prevYear) + previousValue;
    }
  }
}
