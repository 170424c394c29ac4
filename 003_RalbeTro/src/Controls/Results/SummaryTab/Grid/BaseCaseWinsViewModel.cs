/*
 * Loads detailed results for the sensitivity case's winning system on a background task and
 * exposes its utility bill figures for binding. The constructor starts the task and then fills
 * DesignValues from the winner on its own thread, so design values can be ready before any results
 * arrive. The task sets DetailedResults and CostViewModel and then raises change notifications.
 * Every other public property is worked out again from DetailedResults on each read, using its
 * first result model and its first time series.
 */
using RalbeTro.Controls.Design.UtilityDesign;
using static BelviNia.Model.Homer;
using BelviNia.Model.Results;
using static BelviNia.Model.Results.ResultUtility;
using BelviNia.Model.TimeSeries;
using BelviNia.Utils;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RalbeTro.Controls.Results.SummaryTab.Pro;
using BelviNia.Model;
using static BelviNia.Model.Results.ResultSummary;
using ObvoMex.Model;

namespace RalbeTro.Controls.Results.SummaryTab.Grid {
  public class BaseCaseWinsViewModel : ResultsSummaryViewModel {
     private DetailedResults _detailedResults;

    public BaseCaseWinsViewModel(string sensitivityCaseId, string baseCaseId) : base(sensitivityCaseId, baseCaseId) {
      // The task is started and not awaited, so the constructor returns at once and bindings see
      // Loading as true and null data until the notifications below are raised.
      new Task(() => {
        try {
          DetailedResults = SensitivityCase.Winner.GetDetailedResults(
            ControlsViewModel.Homer.CalculatedProblem, CancellationToken.None,
            LibraryServiceExtensions.ExtensionLibraryPathResolver, null);
          CostViewModel = new UtilityBillViewModel(UtilityBillViewModel.ComputeCosts(DetailedResults.ResultModels[0],
            UtilityBillViewModel.CategoryChoices.Costs));
        } catch (Exception e) {
          // Errors are only traced. The notifications below still run, which leaves
          // DetailedResults or CostViewModel null depending on which call threw.
          Trace.TraceError("Base case wins view model exception: " + e);
        }
        RaisePropertyChanged(nameof(Summary));
        RaisePropertyChanged(nameof(UtilitySummary));
        // CostViewModel, Loading, Consumption, Demand and UtilitySummaryHeader raise no
        // notification of their own, so they refresh only through this one.
        RaisePropertyChanged(""); //Did not update the economics until I RPC'd a blank string.
      }).Start();

      BuildDesignValues(SensitivityCase.Winner, DesignValues);
    }

    public bool Loading => DetailedResults == null;

    public DetailedResults DetailedResults {
      get => _detailedResults;
      set {
        Set(ref _detailedResults, value);
      }
    }

    private Summary Summary => DetailedResults?.ResultModels[0].Utility.Results[0].Summary;

    public ObservableCollection<SimpleInfo> UtilitySummary {
      get {
        // Summary stays null until results load, so the table is null until then; a new collection
        // is built on every read.
        if (Summary != null) {
          return new ObservableCollection<SimpleInfo> {
            new SimpleInfo("Consumption Charge", new Quantity(Summary.TotalConsumptionCharge, "")) { Format = "C" },
            new SimpleInfo("Demand Charge", new Quantity(Summary.TotalDemandCharge, "")) { Format = "C" },
            new SimpleInfo("Demand Response", new Quantity(Summary.TotalDemandResponseCredit, "")) { Format = "C" },
            new SimpleInfo("Fixed Rate", new Quantity(Summary.TotalFixedRate, "")) { Format = "C" },
            new SimpleInfo("Minimum Rate", new Quantity(Summary.TotalMinimumRate, "")) { Format = "C" },
            new SimpleInfo("Taxes", new Quantity(Summary.TotalTaxes, "")) { Format = "C" },
            new SimpleInfo("Total", new Quantity(Summary.TotalCost, "")) { Format = "C" }
          };
        }
        return null;
      }
    }

    private string ConsumptionKey => "Total Consumption Rate";

    private string DemandKey => "Total Demand Rate";

    private TimeSeriesData Timeseries => DetailedResults?.TimeSeries.FirstOrDefault();

    /// <summary>
    /// The == true check turns the null from a missing series into false, so no results, no series
    /// or a missing column all give null.
    /// </summary>
    public ITimeSeries Consumption => Timeseries?.Columns.ContainsKey(ConsumptionKey) == true ? Timeseries.Columns[ConsumptionKey] : null;
    
    public ITimeSeries Demand => Timeseries?.Columns.ContainsKey(DemandKey) == true ? Timeseries.Columns[DemandKey] : null;
    
    public UtilityBillViewModel CostViewModel { get; private set; }

    public string UtilitySummaryHeader => DetailedResults?.ResultProblems[0].Utilities?[0].Abbreviation;
  }
}
