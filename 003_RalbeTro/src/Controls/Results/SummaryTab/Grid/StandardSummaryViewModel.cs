/*
 * Builds the summary that compares the sensitivity case's winning system with the base case:
 * tables of return metrics, costs and utility savings, plus a payback callout on the cumulative
 * cash-flow chart. The constructor fills design values, calls UpdateBaseCase and builds
 * annotations. CompareEconomicsViewModel is still null at that point, so the callout starts out
 * null. When OnCalculatingEconomics receives false, it creates the comparison view model and
 * rebuilds the callout, whose height is interpolated from that model's cash flows. The table
 * properties build new lists on every read, so raising their change notification is what refreshes
 * them.
 */
using System.Collections.Generic;
using System.Linq;
using RalbeTro.Controls.Results.SummaryTab.Pro;
using BelviNia.Model;
using BelviNia.Model.Results;
using static BelviNia.Model.Results.ResultSummary;
using BelviNia.Utils;

namespace RalbeTro.Controls.Results.SummaryTab.Grid {
  public class StandardSummaryViewModel : ResultsSummaryViewModel {
    private ChartCalloutAnnotationViewModel _paybackAnnotation;
    private CompareEconomicsViewModel _compareEconomicsViewModel;

    public StandardSummaryViewModel(string sensitivityCaseId, string baseCaseId) : base(sensitivityCaseId, baseCaseId) {
      BuildDesignValues(SensitivityCase.Winner, DesignValues);

      UpdateBaseCase();
      BuildChartAnnotations();
    }

    /// <summary>
    /// Every call raises the four notifications so bindings read again. Only false rebuilds the
    /// comparison model and callout; true leaves the old ones in place.
    /// </summary>
    public override void OnCalculatingEconomics(bool calculatingEconomics) {
      if (!calculatingEconomics) {
        // This must run before BuildChartAnnotations, which skips the callout while the comparison
        // model is null and interpolates over its Flows.
        InitCompareEconomicsViewModel();
        BuildChartAnnotations();
      }

      RaisePropertyChanged(nameof(EconomicsMetrics));
      RaisePropertyChanged(nameof(PaybackAnnotation));
      RaisePropertyChanged(nameof(Savings));
      RaisePropertyChanged(nameof(CompareEconomicsViewModel));
    }

    /// <summary>
    /// The ?. guards only SensitivityCase: a null case gives null values, but a null Winner still
    /// throws.
    /// </summary>
    public List<ResultsTableItem> EconomicsMetrics {
      get {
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

    /// <summary>
    /// Value holds the base case and Value2 holds the winner. Unlike EconomicsMetrics, nothing here
    /// is checked for null.
    /// </summary>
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

    /// <summary>
    /// True when at least one HasUtility entry is true; an empty sequence gives false.
    /// </summary>
    public bool HasUtility => SensitivityCase.Winner.ResultSummary.HasUtility.Any(x => x);

    /// <summary>
    /// Missing savings show as 0 because GetValueOrDefault replaces a null with zero.
    /// </summary>
    public List<ResultsTableItem> Savings {
      get {
        return new List<ResultsTableItem> {
          new ResultsTableItem {
            Name = "Annualized Utility Bill Savings",
            Format = "{0:C}/yr",
            Value = SensitivityCase.Winner.ResultSummary.UtilitySavings.GetValueOrDefault()
          },
          new ResultsTableItem {
            Name = "Net Present Utility Bill Savings",
            Format = "{0:C}",
            Value = SensitivityCase.Winner.ResultSummary.UtilitySavingsTotal.GetValueOrDefault()
          },
          new ResultsTableItem {
            Name = "Annualized Demand Charge Savings",
            Format = "{0:C}/yr",
            Value = SensitivityCase.Winner.ResultSummary.DemandChargeSavings.GetValueOrDefault()
          },
          new ResultsTableItem {
            Name = "Annualized Energy Charge Savings",
            Format = "{0:C}/yr",
            Value = SensitivityCase.Winner.ResultSummary.EnergyChargeSavings.GetValueOrDefault()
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

    private void InitCompareEconomicsViewModel() {
      CompareEconomicsViewModel = new CompareEconomicsViewModel(SensitivityCase, SensitivityCase.Winner, BaseCase, ControlsViewModel.Homer.CalculatedProblem);
    }

    private void BuildChartAnnotations() {
      // The callout needs both a payback value and comparison flows; otherwise it is cleared.
      if (SensitivityCase.Winner.ResultSummary.SimplePayback.HasValue && CompareEconomicsViewModel != null) {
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
    /// Example: moment 3.4 finds year 4, with a year 3 value of -200 and a year 4 value of 300, so
    /// the result is (300 - -200) / 1 * 0.4 + -200 = 0. ToDictionary throws on repeated years,
    /// First throws when no year exceeds moment, and the indexer throws when year - 1 has no entry,
    /// as when the year found is the first one listed.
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
      // With moment exactly 3 and year 4 found, the result is the year 3 value, because moment -
      // prevYear is 0.
      return (cashflowDict[year] - previousValue) / (year - prevYear) * (moment - prevYear) + previousValue;
    }
  }
}
