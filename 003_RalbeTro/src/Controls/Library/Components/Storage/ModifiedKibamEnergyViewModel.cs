/*
 * Exposes a storage component's modified kibam energy model to a WPF view as fit commands, padded
 * axis bounds for four graphs, and sampled curves from the fitted model. The constructor stores
 * the read-only flag, assigns the model and builds the commands. Assigning the model subscribes
 * Update to its PropertyChanged. Update refits dependent submodels or recomputes throughput, then
 * announces that every property changed, so bound graphs re-read their bounds and points. Each
 * point list steps from a graph's X minimum to its X maximum in twentieths of its X range, so
 * these three properties must stay consistent with one another.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using BelviNia.Model;
using BelviNia.Model.Components;
using BelviNia.Model.Components.Storage;
using JalleTro;
using RalbeTro.Utils;

namespace RalbeTro.Controls.Library.Components.Storage
{
  /// <summary>
  /// View model for the modified kibam energy model
  /// </summary>
  public class ModifiedKibamEnergyViewModel : EnergyViewModel<EnergyModel>
  {
    /// <summary>
    /// View model for the modified kibam energy model
    /// </summary>
    public ModifiedKibamEnergyViewModel(BelviNia.Model.Components.Storage.Storage s, bool ro) 
      : base(s)
    {
      // A null storage leaves ReadOnly, ModifiedKibamModel and all four commands unset; the base
      // constructor has already run with the null.
      if (s == null) 
        return;

      ReadOnly = ro;
      // The as cast yields null when the storage holds some other energy model type, and the rest
      // of the view model then falls back to its null-model defaults.
      ModifiedKibamModel = s.Model as ModifiedKibamEnergyModel;

      // These lambdas read ModifiedKibamModel each time they execute, so they act on whichever
      // model is current at that moment.
      FitModifiedKibamModelCommand = new RelayCommand(p => RunFitModifiedKibamModel(), "Fit modified kibam model");
      // The cycle lifetime fit uses the degradation limit kept on the model for that fit, not the
      // first entry of CapacityDegradationLimit.
      FitCyclelifetimeModelCommand = new RelayCommand(p => ModifiedKibamModel.FitCyclelifetimeModel(ModifiedKibamModel.CapacityDegradationLimitForFitCyclelifetimeModel), "Fit cycle lifetime model");
      FitCapacityTemperatureModelCommand = new RelayCommand(p => ModifiedKibamModel.FitCapacityTemperatureModel(), "Fit capacity vs temperature model");
      FitLifetimeTemperatureModelCommand = new RelayCommand(p => ModifiedKibamModel.FitLifetimeTemperatureModel(ModifiedKibamModel.CapacityDegradationLimitForFitLifetimeTemperatureModel), "Fit lifetime vs temperature model");
    }

    /// <summary>
    /// Backing field for ModifiedKibamModel; Update also reads it directly.
    /// </summary>
    private ModifiedKibamEnergyModel _modifiedKibamModel;
    /// <summary>
    /// Starts true, so changes to the cycle life parameters recompute the estimated throughput
    /// until a user turns this off.
    /// </summary>
    private bool _autoUpdateEstimatedThroughput = true;

    /// <summary>
    /// Modified Kibam
    /// </summary>
    public ModifiedKibamEnergyModel ModifiedKibamModel
    {
      get => _modifiedKibamModel;
      set
      {
        // The handler is attached and Update called only when Set reports a change. Update
        // receives null args, which match no refit branch, so this only triggers the full refresh.
        if (Set(ref _modifiedKibamModel, value))
        {
          if (_modifiedKibamModel != null)
          {
            _modifiedKibamModel.PropertyChanged += Update;
          }
          Update(null, null);
        }
      }
    }

    /// <summary>
    /// Energy model
    /// </summary>
    public override EnergyModel EnergyModel => ModifiedKibamModel;

    /// <summary>
    /// Dispatches on the name of the changed model property. Three groups of names trigger a refit
    /// or a recalculation. Every call, including one for an unlisted name, ends in the full
    /// refresh.
    /// </summary>
    private void Update(object sender, System.ComponentModel.PropertyChangedEventArgs args)
    {
      if (_modifiedKibamModel == null) return;

      // When the temperature effect is ignored, the lifetime model is fitted at the first entry of
      // CapacityDegradationLimit instead of the limit kept for the lifetime-temperature fit.
      if (args?.PropertyName=="IgnoreTemperatureEffectOnLifetime" || args?.PropertyName=="SimpleLifetimeInYears")
      {
        // refit lifetime vs temperature model
        ModifiedKibamModel.FitLifetimeTemperatureModel(ModifiedKibamModel.IgnoreTemperatureEffectOnLifetime ? ModifiedKibamModel.CapacityDegradationLimit[0] : ModifiedKibamModel.CapacityDegradationLimitForFitLifetimeTemperatureModel) ;
      }
      else if (args?.PropertyName=="IgnoreCapacityVsTemperatureInModel")
      {
        // refit capacity vs temperature model
        ModifiedKibamModel.FitCapacityTemperatureModel();
      }
      else if (args?.PropertyName == "CycleLifeA" || args?.PropertyName == "CycleLifeBeta" || args?.PropertyName=="FitCyclelifetimeModel")
      {
        // With the flag off, EstimatedThroughputKwh keeps whatever value it already has.
        if (AutoUpdateEstimatedThroughput)
        {
          // If this assignment raises PropertyChanged, Update runs again; that name matches no
          // branch, so the second call only refreshes.
          _modifiedKibamModel.EstimatedThroughputKwh = _modifiedKibamModel.CalculateEstimatedThroughtputKwh();
        }
      }

      // An empty property name tells WPF bindings that all properties changed, so every axis bound
      // and point list is read again.
      RaisePropertyChanged("");    
    }

    /// <summary>
    /// Fit data graph X Max
    /// </summary>
    public decimal ModifiedKibamModelGraphXMaximum => ModifiedKibamModel != null ? (EnergyModel.CapacityCurve.Count != 0 ? EnergyModel.CapacityCurve.Max(r => r.Current) + ModifiedKibamModelGraphXRange * 0.1M : 0M) : 0M;

    /// <summary>
    /// Fit data graph X Min
    /// </summary>
    public decimal ModifiedKibamModelGraphXMinimum => ModifiedKibamModel != null ? (EnergyModel.CapacityCurve.Count != 0 ? EnergyModel.CapacityCurve.Min(r => r.Current) - ModifiedKibamModelGraphXRange * 0.1M : 0M) : 0M;

    /// <summary>
    /// Fit data graph X range
    /// </summary>
    public decimal ModifiedKibamModelGraphXRange => ModifiedKibamModel != null ? (EnergyModel.CapacityCurve.Count != 0 ? EnergyModel.CapacityCurve.Max(r => r.Current) - EnergyModel.CapacityCurve.Min(r => r.Current)  : 0M) : 0M;

    /// <summary>
    /// Fit data graph Y Max
    /// </summary>
    public decimal ModifiedKibamModelGraphYMaximum => ModifiedKibamModel != null ? (EnergyModel.CapacityCurve.Count != 0 ? EnergyModel.CapacityCurve.Max(r => r.Capacity) * 1.1M : 0M) : 0M;

    /// <summary>
    /// Fit data model command
    /// </summary>
    public ICommand FitModifiedKibamModelCommand { get; set; }
    /// <summary>
    /// Runs the model's fit inside a cancellable progress dialog owned by the main window. A false
    /// result from Execute is shown to the user as a failed fit.
    /// </summary>
    private void RunFitModifiedKibamModel()
    {
      var fitProgressDialog = new ProgressDialog()
      {
        Owner = Application.Current.MainWindow,
        Label = "Fitting (this may take a few minutes...)",
        IsCancellable = true,
        IsIndeterminate = false
      };
      if (!fitProgressDialog.Execute(ModifiedKibamModel.FitModifiedKibamModel))
      {
        MessageBox.Show(
          "Model fit failed. This might be due to invalid data in the Power vs Capacity table. See the help topics on 'Advanced Storage Battery Model' for more information. See the 'Generic Li-Ion [ASM]' or 'Generic Lead Acid [ASM]' components for examples.");
      }
    }

    /// <summary>
    /// Fit capacity model points.
    /// </summary>
    public List<CapacityCurveEntry> ModifiedKibamModelFittedPoints
    {
      get
      {
        var res = new List<CapacityCurveEntry>();
        // Zero range occurs when the capacity curve is empty or every entry has the same current.
        // Returning early also prevents a zero step, which would never advance the loop.
        if (ModifiedKibamModelGraphXRange == 0M)
          return res;
        // Example: currents from 10 to 50 give range 40, minimum 6 and maximum 54 after the 10%
        // padding, and step 2, so power takes 25 values from 6 to 54; decimal steps land exactly
        // on the maximum.
        for (var power = ModifiedKibamModelGraphXMinimum; power <= ModifiedKibamModelGraphXMaximum; power += ModifiedKibamModelGraphXRange / 20)
        {
          decimal cur = 0;
          // Only a result of 0 from SimBattery adds a point, so the fitted curve can have gaps.
          // With a null model the comparison is null against 0 and the point is skipped.
          if (ModifiedKibamModel?.SimBattery(power, out cur) == 0)
          {
            res.Add(new CapacityCurveEntry()
            {
              Current = power,
              Capacity = cur
            });
          }
        }
        return res;
      }
    }

    /// <summary>
    /// Flag indicating if throughput should be updated automatically
    /// </summary>
    public bool AutoUpdateEstimatedThroughput
    {
      // Changing the flag recomputes nothing itself; it only affects later Update calls.
      get => _autoUpdateEstimatedThroughput;
      set => Set(ref _autoUpdateEstimatedThroughput, value);
    }

    /// <summary>
    /// Cycle lifetime graph X Max
    /// </summary>
    public decimal CycleLifetimeGraphXMaximum
    {
      get
      {
        // With lifetime entries, the maximum is the largest depth of discharge plus 10% of the
        // range. With none, the axis defaults to 100.
        if (ModifiedKibamModel == null) return 0;
        if (EnergyModel.LifetimeCurve.Count >= 1)
          return EnergyModel.LifetimeCurve.Max(r => r.DepthOfDischarge) + CycleLifetimeGraphXRange * 0.1M;
        return 100M;
      }
    }

    /// <summary>
    /// Cycle lifetime graph X Min
    /// </summary>
    public decimal CycleLifetimeGraphXMinimum
    {
      get
      {
        if (ModifiedKibamModel == null) return 0;
        // The lower bound is clamped to at least 1. With a single entry at 80, the range falls
        // back to 100 (two entries are needed), so the minimum is max(80 - 10, 1) = 70 and the
        // maximum is 90.
        if (EnergyModel.LifetimeCurve.Count >= 1)
          return Math.Max(EnergyModel.LifetimeCurve.Min(r => r.DepthOfDischarge) - CycleLifetimeGraphXRange * 0.1M, 1.0M);
        return 10M;
      }
    }

    /// <summary>
    /// Cycle lifetime graph X range
    /// </summary>
    public decimal CycleLifetimeGraphXRange
    {
      get
      {
        if (ModifiedKibamModel == null) return 0;
        // Fewer than two entries give the default range of 100 rather than a zero range, so a lone
        // point still gets a plotted curve.
        if (EnergyModel.LifetimeCurve.Count >= 2)
          return EnergyModel.LifetimeCurve.Max(r => r.DepthOfDischarge) - EnergyModel.LifetimeCurve.Min(r => r.DepthOfDischarge);
        return 100M;
      }
    }

    /// <summary>
    /// Cycle lifetime graph Y Max
    /// </summary>
    public decimal CycleLifetimeGraphYMaximum => ModifiedKibamModel != null ? (EnergyModel.LifetimeCurve.Count != 0 ? EnergyModel.LifetimeCurve.Max(r => r.CyclesToFailure) * 1.1M : 0M) : 0M;

    /// <summary>
    /// Fit data model command
    /// </summary>
    public ICommand FitCyclelifetimeModelCommand { get; set; }

    /// <summary>
    /// Fit cycle lifetime model points.
    /// </summary>
    public List<LifetimeCurveEntry> CycleLifetimeFittedPoints => CycleLifetimePoints(ModifiedKibamModel.CapacityDegradationLimitForFitCyclelifetimeModel);

    /// <summary>
    /// Default cycle lifetime  points.
    /// </summary>
    public List<LifetimeCurveEntry> CycleLifetimeDefaultPoints => CycleLifetimePoints(ModifiedKibamModel.CapacityDegradationLimit[0]);



    /// <summary>
    /// Samples CyclesToFailure across the cycle lifetime X axis at the given degradation limit; a
    /// null model contributes 1 per point. With an empty lifetime curve the axis runs 10 to 100 in
    /// steps of 5, giving 19 points.
    /// </summary>
    private List<LifetimeCurveEntry> CycleLifetimePoints(decimal degradationLimit)
    {
      var res = new List<LifetimeCurveEntry>();
      if (CycleLifetimeGraphXRange == 0M)
        return res;
      for (var dod = CycleLifetimeGraphXMinimum; dod <= CycleLifetimeGraphXMaximum; dod += CycleLifetimeGraphXRange / 20)
      {
        res.Add(new LifetimeCurveEntry()
        {
          CyclesToFailure = ModifiedKibamModel?.CyclesToFailure(dod, degradationLimit) ?? 1M,
          DepthOfDischarge = dod
        });
      }

      return res;
    }

    /// <summary>
    /// Capacity temperature graph X Max
    /// </summary>
    public decimal CapacityTemperatureGraphXMaximum
    {
      get
      {
        if (ModifiedKibamModel == null) return 0;
        // When capacity versus temperature is ignored and the table has fewer than three rows, all
        // four bounds are fixed: X from 0 to 50 (range 50), Y from 50 to 150 (range 100).
        if (ModifiedKibamModel.IgnoreCapacityVsTemperatureInModel && ModifiedKibamModel.CapacityVsTemperatureTable.Count<3)
          return 50;
        // Otherwise the largest temperature is padded by 10% of the temperature range; an empty
        // table gives 0.
        if (ModifiedKibamModel.CapacityVsTemperatureTable.Count != 0)
          return ModifiedKibamModel.CapacityVsTemperatureTable.Max(r => r.Temperature) + CapacityTemperatureGraphXRange * 0.1M;
        return 0M;
      }
    }

    /// <summary>
    /// Capacity temperature graph X Min
    /// </summary>
    public decimal CapacityTemperatureGraphXMinimum
    {
      get
      {
        if (ModifiedKibamModel == null) return 0;
        if (ModifiedKibamModel.IgnoreCapacityVsTemperatureInModel && ModifiedKibamModel.CapacityVsTemperatureTable.Count<3)
          return 0;
        if (ModifiedKibamModel.CapacityVsTemperatureTable.Count != 0)
          return ModifiedKibamModel.CapacityVsTemperatureTable.Min(r => r.Temperature) - CapacityTemperatureGraphXRange * 0.1M;
        return 0M;
      }
    }

    /// <summary>
    /// Capacity temperature graph X range
    /// </summary>
    public decimal CapacityTemperatureGraphXRange
    {
      get
      {
        if (ModifiedKibamModel == null) return 0;
        if (ModifiedKibamModel.IgnoreCapacityVsTemperatureInModel && ModifiedKibamModel.CapacityVsTemperatureTable.Count<3)
          return 50;
        if (ModifiedKibamModel.CapacityVsTemperatureTable.Count != 0)
          return ModifiedKibamModel.CapacityVsTemperatureTable.Max(r => r.Temperature) - ModifiedKibamModel.CapacityVsTemperatureTable.Min(r => r.Temperature);
        return 0M;
      }
    }

    /// <summary>
    /// Capacity temperature graph Y Max
    /// </summary>
    public decimal CapacityTemperatureGraphYMaximum
    {
      get
      {
        if (ModifiedKibamModel == null) return 0;
        if (ModifiedKibamModel.IgnoreCapacityVsTemperatureInModel && ModifiedKibamModel.CapacityVsTemperatureTable.Count < 3)
          return 150;
        // Y bounds pad the capacity extremes by 10% of the capacity range. Capacities 80 and 100
        // give range 20 and bounds 78 to 102.
        if (ModifiedKibamModel.CapacityVsTemperatureTable.Count != 0)
          return ModifiedKibamModel.CapacityVsTemperatureTable.Max(r => r.Capacity) + CapacityTemperatureGraphYRange * 0.1M;
        return 0M;
      }
    }

    /// <summary>
    /// Capacity temperature graph Y Min
    /// </summary>
    public decimal CapacityTemperatureGraphYMinimum
    {
      get
      {
        if (ModifiedKibamModel == null) return 0;
        if (ModifiedKibamModel.IgnoreCapacityVsTemperatureInModel && ModifiedKibamModel.CapacityVsTemperatureTable.Count < 3)
          return 50;
        if (ModifiedKibamModel.CapacityVsTemperatureTable.Count != 0)
          return ModifiedKibamModel.CapacityVsTemperatureTable.Min(r => r.Capacity) - CapacityTemperatureGraphYRange * 0.1M;
        return 0M;
      }
    }

    /// <summary>
    /// Capacity temperature graph Y range
    /// </summary>
    public decimal CapacityTemperatureGraphYRange
    {
      get
      {
        if (ModifiedKibamModel == null) return 0;
        if (ModifiedKibamModel.IgnoreCapacityVsTemperatureInModel && ModifiedKibamModel.CapacityVsTemperatureTable.Count < 3)
          return 100;
        if (ModifiedKibamModel.CapacityVsTemperatureTable.Count != 0)
          return ModifiedKibamModel.CapacityVsTemperatureTable.Max(r => r.Capacity) -
            ModifiedKibamModel.CapacityVsTemperatureTable.Min(r => r.Capacity);
        return 0M;
      }
    }

    /// <summary>
    /// Fit data model command
    /// </summary>
    public ICommand FitCapacityTemperatureModelCommand { get; set; }


    /// <summary>
    /// Fit capacity model points.
    /// </summary>
    public List<CapacityTemperatureEntry> CapacityTemperatureFittedPoints
    {
      get
      {
        var res = new List<CapacityTemperatureEntry>();
        // Zero range occurs with an empty table or one temperature, unless the fixed axes above
        // apply, in which case the range is 50.
        if (CapacityTemperatureGraphXRange == 0M)
          return res;
        for (var temperature = CapacityTemperatureGraphXMinimum; temperature <= CapacityTemperatureGraphXMaximum; temperature += CapacityTemperatureGraphXRange / 20)
        {
          // The relative capacity from the model is scaled by 100 to a percentage, matching the
          // table's capacity axis; a null model plots 0.
          res.Add(new CapacityTemperatureEntry()
          {
            Temperature = temperature,
            Capacity = (ModifiedKibamModel?.RelativeCapacityAtTemperature(temperature)??0)*100M
          });
        }

        return res;
      }
    }

    #region Lifetime vs temperature


    /// <summary>
    /// Lifetime vs temperature graph X Max
    /// </summary>
    public decimal LifetimeTemperatureGraphXMaximum
    {
      get
      {
        if (ModifiedKibamModel == null) return 0;
        // An empty lifetime table gives default X bounds of 0 to 50 with range 50, so the default
        // curve can still be sampled.
        if (ModifiedKibamModel.LifetimeVsTemperatureTable.Count != 0)
          return ModifiedKibamModel.LifetimeVsTemperatureTable.Max(r => r.Temperature) + LifetimeTemperatureGraphXRange * 0.1M;
        return 50;
      }
    }

    /// <summary>
    /// Lifetime vs temperature graph X Min
    /// </summary>
    public decimal LifetimeTemperatureGraphXMinimum
    {
      get
      {
        if (ModifiedKibamModel == null) return 0;
        // Pads the lowest temperature by 10% of the range; for example, temperatures 0 to 40 give
        // bounds -4 to 44.
        if (ModifiedKibamModel.LifetimeVsTemperatureTable.Count != 0 && ModifiedKibamModel.LifetimeVsTemperatureTable.Count != 0)
          return ModifiedKibamModel.LifetimeVsTemperatureTable.Min(r => r.Temperature) - LifetimeTemperatureGraphXRange * 0.1M; 
        return 0;
      }
    }

    /// <summary>
    /// Lifetime vs temperature graph X range
    /// </summary>
    public decimal LifetimeTemperatureGraphXRange
    {
      get
      {
        if (ModifiedKibamModel == null) return 0;
        if (ModifiedKibamModel.LifetimeVsTemperatureTable.Count != 0)
          return ModifiedKibamModel.LifetimeVsTemperatureTable.Max(r => r.Temperature) - ModifiedKibamModel.LifetimeVsTemperatureTable.Min(r => r.Temperature);
        return 50;
      }
    }

    /// <summary>
    /// Lifetime vs temperature graph Y Max
    /// </summary>
    public decimal LifetimeTemperatureGraphYMaximum
    {
      get
      {
        if (ModifiedKibamModel == null) return 0;
        // The table-based maximum is 110% of the longest lifetime, or 0 for an empty table.
        var max = ModifiedKibamModel.LifetimeVsTemperatureTable.Count > 0 ? ModifiedKibamModel.LifetimeVsTemperatureTable.Max(r => r.Lifetime) * 1.1M : 0;
        if (ModifiedKibamModel.IgnoreTemperatureEffectOnLifetime)
        {
          // A simple lifetime of zero is replaced by 30 years, and the larger of it and the table
          // maximum gets another 10%. Simple lifetime 10 with table maximum 20 gives max(10, 22) *
          // 1.1 = 24.2.
          return Math.Max(ModifiedKibamModel.SimpleLifetimeInYears==0M? 30M:ModifiedKibamModel.SimpleLifetimeInYears, max) * 1.1M;
        }
        return max;
      }
    }

    /// <summary>
    /// Fit lifetime vs temperature model command
    /// </summary>
    public ICommand FitLifetimeTemperatureModelCommand { get; set; }



    /// <summary>
    /// Fitted lifetime vs temperature points.
    /// </summary>
    public List<LifetimeTemperatureEntry> LifetimeTemperatureFittedPoints => !ModifiedKibamModel.IgnoreTemperatureEffectOnLifetime ? 
      LifetimeTemperaturePoints(ModifiedKibamModel.CapacityDegradationLimitForFitLifetimeTemperatureModel) : 
      new List<LifetimeTemperatureEntry>();

    /// <summary>
    /// Default lifetime vs temperature points.
    /// </summary>
    public List<LifetimeTemperatureEntry> LifetimeTemperatureDefaultPoints => LifetimeTemperaturePoints(ModifiedKibamModel.CapacityDegradationLimit[0]);


    /// <summary>
    /// Samples LifetimeAtTemperature across the lifetime-temperature X axis at the given
    /// degradation limit; a null model contributes 1. With an empty table the axis runs 0 to 50 in
    /// steps of 2.5, giving 21 points.
    /// </summary>
    private List<LifetimeTemperatureEntry> LifetimeTemperaturePoints(decimal degradationLimit)
    {
      var res = new List<LifetimeTemperatureEntry>();
      if (LifetimeTemperatureGraphXRange == 0M)
        return res;
      for (var temperature = LifetimeTemperatureGraphXMinimum; temperature <= LifetimeTemperatureGraphXMaximum; temperature += LifetimeTemperatureGraphXRange / 20)
      {
        res.Add(new LifetimeTemperatureEntry()
        {
          Temperature = temperature,
          Lifetime = ModifiedKibamModel?.LifetimeAtTemperature(temperature, degradationLimit) ?? 1M
        });
      }

      return res;
    }

    #endregion
  }
}
