/*
 * Holds the shared state behind the results summary panels. A sensitivity case id and a base case
 * id are resolved against the global results each time they are read. BuildDesignValues turns an
 * optimization case's result summary into ordered ArchitectureSummary rows, both for the selected
 * system and for the base case. Create picks the subclass for the active module and for whether
 * the winner is the base case. The detail command builds a full result detail model, behind a
 * cancellable progress dialog for long runs, and opens it in its own window.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Dynamic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using RalbeTro.Controls.Results.Graphics;
using RalbeTro.Properties;
using RalbeTro.Utils;
using BelviNia.Model;
using BelviNia.Model.Components.Storage;
using BelviNia.Model.Parameters;
using BelviNia.Model.Results;
using BelviNia.Utils;
using JalleTro;
using Newtonsoft.Json;
using Component = BelviNia.Model.Components.Component;
using static RalbeTro.Utils.ColumnKind;

namespace RalbeTro.Controls.Results.SummaryTab
{
  /// <summary>
  /// The base class fills only BaseDesignValues, rebuilding it when a BaseCaseId notification
  /// arrives; DesignValues is left to subclasses.
  /// </summary>
  public abstract class ResultsSummaryViewModel : ControlsViewModel
  {
    /// <summary>
    /// Only raw ids are stored; SensitivityCase and BaseCase are looked up from them on every read,
    /// never cached.
    /// </summary>
    private string _baseCaseId;
    private string _sensitivityCaseId;

    /// <summary>
    ///   Content
    /// </summary>
    public ObservableCollection<ArchitectureSummary> DesignValues { get; } = new ObservableCollection<ArchitectureSummary>();

    /// <summary>
    ///   The system architecture for the base case.
    /// </summary>
    public ObservableCollection<ArchitectureSummary> BaseDesignValues { get; } = new ObservableCollection<ArchitectureSummary>();

    /// <summary>
    /// The ids are stored before the PropertyChanged handler is attached, so those assignments
    /// cannot trigger UpdateBaseCase; it is called once explicitly to fill the initial base rows.
    /// </summary>
    protected ResultsSummaryViewModel(string sensitivityCaseId, string baseCaseId)
    {
      SensitivityCaseId = sensitivityCaseId;
      BaseCaseId = baseCaseId;
      UpdateBaseCase();
      PropertyChanged += OnPropertyChanged;
      ResultDetailCommand = new RelayCommand(ResultDetail, "RT Detail");
    }

    /// <summary>
    /// Only a BaseCaseId notification rebuilds the base rows; other notifications, including
    /// BaseCase, are ignored here.
    /// </summary>
    private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == nameof(BaseCaseId))
        UpdateBaseCase();
    }

    public virtual void OnCalculatingEconomics(bool calculatingEconomics)
    {
    }

    /// <summary>
    /// True when BaseDesignValues holds at least one row; since UpdateBaseCase skips a null
    /// BaseCase, rows built for an earlier base case remain in that situation.
    /// </summary>
    public bool HasBaseCase => BaseDesignValues != null && !BaseDesignValues.IsEmpty();

    public ICommand ResultDetailCommand { get; }

    public string SensitivityCaseId
    {
      get => _sensitivityCaseId;
      // The sensitivity case is fixed at construction; the extra notification is raised only when
      // Set returns true.
      private set
      {
        if (Set(ref _sensitivityCaseId, value))
          RaisePropertyChanged(nameof(SensitivityCaseId));
      }
    }

    public SensitivityCase SensitivityCase
    {
      get
      {
        // Null when there are no results yet or no case's ToString matches the id; Create matches
        // cases the same way.
        List<SensitivityCase> cases = Brinotia.Results?.SensitivityCases;
        return cases?.FirstOrDefault(x => x.ToString() == _sensitivityCaseId);
      }
    }

    public string BaseCaseId
    {
      get => _baseCaseId;
      // Public so a caller can switch base case later; a successful Set also announces BaseCase,
      // whose value depends on this id.
      set
      {
        if (Set(ref _baseCaseId, value))
          RaisePropertyChanged(nameof(BaseCase));
      }
    }

    /// <summary>
    /// Fallback used by BaseCase when no optimization case carries a matching CaseName.
    /// </summary>
    private OptimizationCase DefaultBaseCase => SensitivityCase?.DefaultBaseCase;

    /// <summary>
    ///   For a given sensitivity case, returns the first optimization
    ///   case whose CaseName is the same as the sensitivity case's
    ///   BaseCase. (There could be more than one optimization case with the
    ///   same CaseName.) Returns the default base case if there is no such case.
    /// </summary>
    public OptimizationCase BaseCase => SensitivityCase?.AllCases.FirstOrDefault(x => x.ResultSummary.CaseName == _baseCaseId) ?? DefaultBaseCase;

    /// <summary>
    ///   Update stuff based on BaseCase property changed
    /// </summary>
    protected void UpdateBaseCase()
    {
      // A null BaseCase leaves BaseDesignValues untouched, because BuildDesignValues, which clears
      // first, is never reached.
      if (BaseCase != null)
        BuildDesignValues(BaseCase, BaseDesignValues);
    }

    /// <summary>
    /// Static and given the target collection, so one routine fills both DesignValues and
    /// BaseDesignValues. Rows are appended in a fixed component order: controller, utilities, grid,
    /// generators, PV, storage, converter, wind, custom, hydro, hydrokinetic, thermal load
    /// controller, boiler, reformer, electrolyzer, hydrogen tank.
    /// </summary>
    protected static void BuildDesignValues(OptimizationCase oc, ObservableCollection<ArchitectureSummary> dv)
    {
      // Clearing before the null check means a case without a summary yields an empty list rather
      // than stale rows.
      dv.Clear();
      if (oc?.ResultSummary == null) return;

      // The controller row is omitted while the peak shaving module is active.
      if (!StaticBrinotiaBase.ModuleManager.PeakShaving)
        dv.Add(new ArchitectureSummary(Controller, oc.ResultSummary.ControllerId));

      // Index i links three parallel sources: the summary's flags, its Utility entries and the
      // problem's Utilities list. The break fires at the first flagged index past the problem's
      // list, so all later flags are skipped too.
      for (int i = 0; i < oc.ResultSummary.HasUtility.Length; i++)
      {
        if (!oc.ResultSummary.HasUtility[i]) continue;
        if (i >= Brinotia.CalculatedProblem.Utilities.Count)
          break; // This system architecture arises from an older version of BRINOTIA Pro that had more utility components
        // A missing entry or a size of exactly 1 gives a name-only row; e.g. Size 500 gives 500
        // with kW, Size 1 just the abbreviation.
        if (oc.ResultSummary.Utility[i] != null && oc.ResultSummary.Utility[i].Size != 1)
          dv.Add(new ArchitectureSummary(Utility, Brinotia.CalculatedProblem.Utilities[i].Abbreviation, oc.ResultSummary.Utility[i].Size, "kW"));
        else
          dv.Add(new ArchitectureSummary(Utility, Brinotia.CalculatedProblem.Utilities[i].Abbreviation));
      }

      if (oc.ResultSummary.HasGrid)
        dv.Add(new ArchitectureSummary(ColumnKind.Grid, Brinotia.CalculatedProblem.Grid.Abbreviation));

      // Same flag, continue and break pattern as utilities, but every listed generator shows its
      // size in kW.
      for (int iGen = 0; iGen < oc.ResultSummary.HasGenerator.Length; iGen++)
      {
        if (!oc.ResultSummary.HasGenerator[iGen]) continue;
        if (iGen >= Brinotia.CalculatedProblem.Generators.Count)
          break; // This system architecture arises from an older version of BRINOTIA Pro that had more generators
        dv.Add(new ArchitectureSummary(Generator, Brinotia.CalculatedProblem.Generators[iGen].Abbreviation, oc.ResultSummary.Generators[iGen].Size, "kW"));
      }

      // PV presence is marked by a non-null summary entry rather than a flag array, so the null
      // check runs before the count check.
      for (int iPV = 0; iPV < oc.ResultSummary.PVs.Length; iPV++)
      {
        PvSummary pvSummary = oc.ResultSummary.PVs[iPV];
        if (pvSummary == null) continue;
        if (iPV >= Brinotia.CalculatedProblem.Pvs.Count)
          break; // This system architecture arises from an older version of BRINOTIA Pro that had more PV components
        dv.Add(new ArchitectureSummary(Pv, Brinotia.CalculatedProblem.Pvs[iPV].Abbreviation, pvSummary.Size, "kW"));
      }

      // Like the other loops, this one is bounded by the summary's storage flags, and the inner
      // break stops it at the problem's storage count.
      for (int i = 0; i < oc.ResultSummary.HasStorage.Length; i++)
      {
        if (!oc.ResultSummary.HasStorage[i]) continue;
        if (i >= Brinotia.CalculatedProblem.Storage.Count)
          break; // This system architecture arises from an older version of BRINOTIA Pro that had more storage
        // Storage with more than one optimization variable is sized by its Electrolyte value in
        // kWh; single-variable storage shows its Quantity with no unit. The row kind is Flywheel
        // only for a FlywheelEnergyModel, otherwise Battery.
        bool multiVariable = Brinotia.CalculatedProblem.Storage[i].OptimizationVariables.Count > 1;
        dv.Add(new ArchitectureSummary(
                                          Brinotia.CalculatedProblem.Storage[i].Model is FlywheelEnergyModel ? Flywheel : Battery,
                                          Brinotia.CalculatedProblem.Storage[i].Abbreviation,
                                          multiVariable ? oc.ResultSummary.Storage[i].Electrolyte : oc.ResultSummary.Storage[i].Quantity,
                                          multiVariable ? "kWh" : ""));
      }

      if (oc.ResultSummary.HasConverter)
        dv.Add(new ArchitectureSummary(Converter, Brinotia.CalculatedProblem.Converter.Abbreviation, oc.ResultSummary.Converter.Size, "kW"));

      for (int iWind = 0; iWind < oc.ResultSummary.HasWindTurbine.Length; iWind++)
      {
        if (!oc.ResultSummary.HasWindTurbine[iWind]) continue;
        if (iWind >= Brinotia.CalculatedProblem.WindTurbines.Count)
          break; // This system architecture arises from an older version of BRINOTIA Pro that had more WT components
        dv.Add(new ArchitectureSummary(WindTurbine, Brinotia.CalculatedProblem.WindTurbines[iWind].Abbreviation, oc.ResultSummary.WindTurbines[iWind].Quantity, ""));
      }

      for (int iCustom = 0; iCustom < oc.ResultSummary.HasCustom.Length; iCustom++)
      {
        if (!oc.ResultSummary.HasCustom[iCustom]) continue;
        if (iCustom >= Brinotia.CalculatedProblem.Customs.Count)
          break; // This system architecture arises from an older version of BRINOTIA Pro that had more custom components
        dv.Add(new ArchitectureSummary(Custom, Brinotia.CalculatedProblem.Customs[iCustom].Abbreviation, oc.ResultSummary.Customs[iCustom].Size, ""));
      }

      if (oc.ResultSummary.HasHydro)
        dv.Add(new ArchitectureSummary(Hydro, Brinotia.CalculatedProblem.Hydro.Abbreviation, oc.ResultSummary.Hydro.Size, "kW"));
      // Hydrokinetic and thermal load controller rows take their abbreviation from the first entry
      // of each problem list.
      if (oc.ResultSummary.HasHydrokinetic)
        dv.Add(new ArchitectureSummary(Hydrokinetic, Brinotia.CalculatedProblem.Hydrokinetics[0].Abbreviation, oc.ResultSummary.Hydrokinetic.Quantity
          , ""));
      if (oc.ResultSummary.HasTlc)
        dv.Add(new ArchitectureSummary(ThermalLoadController, Brinotia.CalculatedProblem.ThermalLoadControllers[0].Abbreviation, oc.ResultSummary.Tlc.Size, "kW"));

      // The boiler row carries no size, so FormattedSize stays empty.
      if (oc.ResultSummary.HasBoiler)
        dv.Add(new ArchitectureSummary(Boiler, Brinotia.CalculatedProblem.Boiler.Abbreviation));

      if (oc.ResultSummary.HasReformer)
        dv.Add(new ArchitectureSummary(Reformer, Brinotia.CalculatedProblem.Reformer.Abbreviation, oc.ResultSummary.Reformer.Size, "kg/hr"));

      if (oc.ResultSummary.HasElectrolyzer)
        dv.Add(new ArchitectureSummary(Electrolyzer, Brinotia.CalculatedProblem.Electrolyzer.Abbreviation, oc.ResultSummary.Electrolyzer.Size, "kW"));

      if (oc.ResultSummary.HasHydrogenTank)
        dv.Add(new ArchitectureSummary(HydrogenTank, Brinotia.CalculatedProblem.HydrogenTank.Abbreviation, oc.ResultSummary.HydrogenTank.Size, "kg"));
    }

    #region Results Detail Command

    /// <summary>
    /// Opens the detail window for the current sensitivity case's winner, compared against
    /// BaseCase. It returns early without a winner or without results; the WaitCursor scope spans
    /// the whole computation.
    /// </summary>
    private void ResultDetail()
    {
      SensitivityCase s = SensitivityCase;
      if (s?.Winner == null) return;

      using (new WaitCursor())
      {
        if (Brinotia.Results == null) return;
        ResultDetailViewModel rdvm = null;
        // Expected run length is the slowest simulation speed, times complete years for multi-year
        // runs; e.g. 40 over 10 years gives 400, above 250, so the dialog path is taken.
        double duration = Brinotia.Results.SimulationSpeedSlowest;
        SimulationParameters sp = Brinotia.CalculatedProblem.SimulationParameters;
        if (sp.SystemControl.MultiYear.IsEnabled)
          duration *= sp.Economics.CompleteYears;
        // Zero means no estimate, so the bar is indeterminate; runs of 250 or less are computed
        // synchronously with no cancellation.
        if (duration > 250 || duration == 0)
          rdvm = new ProgressDialog
            {
              Owner = Application.Current.MainWindow,
              Label = "Calculating",
              IsCancellable = true,
              IsIndeterminate = duration == 0
            }
            .Execute((ct, p) =>
            {
              // Ticks every 250 ms, driving both the progress estimate and cancellation polling
              // independently of the calculation.
              var t = new System.Timers.Timer
              {
                Interval = 250,
                AutoReset = true
              };
              double i = 0;
              bool cancel = false;
              t.Elapsed += (sender, args) =>
              {
                // On cancellation the tick sets the flag read by the catch below, asks the
                // calculation to cancel and stops the timer.
                if (ct.IsCancellationRequested)
                {
                  cancel = true;
                  Brinotia.CancelAsync();
                  t.Close();
                  return;
                }

                // Each tick adds 250/duration, so progress reaches 100 after duration
                // milliseconds; e.g. duration 1000 reports 25, 50, 75, 100. The value is not
                // capped.
                i += 250.0 / duration;
                p.Report((int)(100 * i));
              };
              t.Enabled = true;
              // Note: do not enable REB when calculating for ResultDetail
              ResultDetailViewModel result = null;
              try
              {
                result = new ResultDetailViewModel(s, s?.Winner, BaseCase, ct);
                // A cancelled run returns null even if a model was built, so no window opens.
                if (ct.IsCancellationRequested)
                  return null;
              }
              catch (Exception e)
              {
                // Once cancel is set, exceptions are swallowed silently; otherwise they are traced
                // and shown with the innermost message.
                if (!cancel)
                {
                  Trace.TraceError("Exception producing detailed results: " + e);
                  MessageBox.Show(Resources.ResultsTabularViewModel_ResultDetail_There_has_been_an_error + "\n\n" + e.GetBaseException().Message);
                }
              }

              // Reached after success or a non-cancel failure, stopping the timer before the
              // result, possibly null, goes back to the dialog.
              t.Close();
              return result;
            });
        else
        {
          try
          {
            rdvm = new ResultDetailViewModel(s, s?.Winner, BaseCase, CancellationToken.None);
          }
          catch (Exception e)
          {
            Trace.TraceError("Exception producing detailed results: " + e);
            MessageBox.Show(Resources.ResultsTabularViewModel_ResultDetail_There_has_been_an_error + "\n\n" + e.GetBaseException().Message);
          }
        }

        // Null after either path, from an error or a cancellation, means no window.
        if (rdvm == null) return;
        // The window is modeless and owned by the main window, so this method returns as soon as
        // it is shown.
        var rdw = new ResultsDetailWindow
          {
            DataContext = rdvm,
            Owner = Application.Current.MainWindow,
            WindowStartupLocation = WindowStartupLocation.CenterOwner,
          };
        rdw.Closed += (sender, args) =>
        {
          // Work around for: https://github.com/dotnet/wpf/issues/3714
          Application.Current.MainWindow?.Activate();
        };
        rdw.Show();
      }
    }
    #endregion

    /// <summary>
    ///   Factory method that creates an instance of subclass appropriate for whether the selected architecture is a base-case win, and
    ///   the edition of BRINOTIA.
    /// </summary>
    public static ResultsSummaryViewModel Create(SensitivitySelectorViewModel selectorViewModel, string sensitivityCaseId, string baseCaseId)
    {
      // A null selector, like any status other than Ok, yields InvalidSelectionViewModel.
      if (selectorViewModel?.Status != SensitivitySelectorViewModel.SelectionStatus.Ok)
        return new InvalidSelectionViewModel();
      SensitivityCase s = Brinotia.Results?.SensitivityCases?.FirstOrDefault(x => x.ToString() == sensitivityCaseId);
      // Peak shaving is checked before front-of-the-meter, so if both are on the Grid variants
      // win. In each module a missing sensitivity case gives that module's NoFeasibleViewModel.
      if (StaticBrinotiaBase.ModuleManager.PeakShaving)
      {
        if (s == null)
          return new Grid.NoFeasibleViewModel();
        // Base-case-wins is chosen when the winner's CaseName equals baseCaseId, the same name
        // BaseCase matches on.
        return s.Winner.ResultSummary.CaseName == baseCaseId
                 ? new Grid.BaseCaseWinsViewModel(sensitivityCaseId, baseCaseId)
                 : new Grid.StandardSummaryViewModel(sensitivityCaseId, baseCaseId);
      }

      if (StaticBrinotiaBase.ModuleManager.FrontOfTheMeter)
      {
        if (s == null)
          return new Front.NoFeasibleViewModel();
        // Front-of-the-meter has no base-case-wins variant and always shows the simulation details
        // button.
        return new Front.StandardSummaryViewModel(sensitivityCaseId, baseCaseId) { SimulationDetailsButtonVisibility = true };
      }

      // Every other module setting falls through to the Pro views.
      if (s == null)
        return new Pro.NoFeasibleViewModel();
      return s.Winner.ResultSummary.CaseName == baseCaseId
               ? new Pro.BaseCaseWinsViewModel(sensitivityCaseId, baseCaseId)
               : new Pro.StandardSummaryViewModel(sensitivityCaseId, baseCaseId);
    }
  }
}
