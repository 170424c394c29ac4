/*
 * Presents one storage component's simulation results: energy flows, configuration, statistics,
 * monthly state-of-charge statistics and a 25-bucket state-of-charge histogram. It also provides a
 * command that opens the dedicated converter results in a modal window. The constructor stores its
 * inputs, then derives the monthly statistics and AnnualMinimum/AnnualMaximum from the
 * state-of-charge column, and the histogram reuses that range. The list getters rebuild their rows
 * on each read. They choose rows by the concrete result type, the multi-year flag, the PeakShaving
 * module setting and the maintenance schedule.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using SolsaTia.Model.Utils;
using RalbeTro.Controls.TimeSeries;
using BelviNia.Model.Components.Storage;
using BelviNia.Model.Results;
using JalleTro;
using BelviNia.Model;

namespace RalbeTro.Controls.Results
{
  public class StorageResultsViewModel : ControlsViewModel
  {
    private readonly ResultStorage _resultStorage;

    private readonly BelviNia.Model.Components.Storage.Storage _problemStorage;

    private readonly StorageSummary _storageSummary;

    private readonly TimeSeriesData _timeSeries;

    /// <summary>
    /// When true, the per-lifetime rows (lifetime throughput and expected life) are left out of
    /// StorageStatistics.
    /// </summary>
    private readonly bool _isMultiYear;

    private readonly List<MonthlyStatistics> _storageMonthlyStatistics;

    public StorageResultsViewModel()
    {
    }

    public StorageResultsViewModel(ResultStorage resultStorage, BelviNia.Model.Components.Storage.Storage problemStorage,
      StorageSummary storageSummary, TimeSeriesData timeSeries, bool isMultiYear)
    {
      _resultStorage = resultStorage;
      _problemStorage = problemStorage;
      _storageSummary = storageSummary;
      _timeSeries = timeSeries;
      _isMultiYear = isMultiYear;

      // The fields must be set first, because StorageStateOfCharge, read just below, depends on
      // _timeSeries and _resultStorage.
      Name = _resultStorage.Name;

      // The command is created before the possible early return, so the converter button works
      // even without state-of-charge data.
      ShowDedicatedConverterCommand = new RelayCommand(ShowDedicatedConverter, "RS DC");
      // Without the column, the statistics list stays null and AnnualMinimum/AnnualMaximum keep
      // their default of 0. The histogram's zero width then makes it return null.
      if (StorageStateOfCharge == null)
      {
        Trace.TraceError("StorageResultsViewModel: Storage State Of Charge == null.");
        return;
      }

      _storageMonthlyStatistics = MonthlyStatistics.ComputeMonthlyStatistics(StorageStateOfCharge);
      // Seeded with the opposite extremes so that every month's Minimum and Maximum replace them.
      AnnualMinimum = decimal.MaxValue;
      AnnualMaximum = decimal.MinValue;
      foreach (MonthlyStatistics ms in _storageMonthlyStatistics)
      {
        AnnualMaximum = Math.Max(AnnualMaximum, ms.Maximum);
        AnnualMinimum = Math.Min(AnnualMinimum, ms.Minimum);
      }
    }

    public string Name { get; private set; }

    public override string ToString()
    {
      return Name;
    }

    /// <summary>
    /// Drives the converter button's visibility. ShowDedicatedConverter hands this same converter
    /// to the window's view model.
    /// </summary>
    public bool ShowDedicatedConverterButton => _resultStorage.DedicatedConverter != null;

    public ICommand ShowDedicatedConverterCommand { get; set; }

    private void ShowDedicatedConverter()
    {
      // A fresh window and view model are built on each invocation, sharing this view model's time
      // series. Owning the window by the main window and calling ShowDialog keeps it modal, and
      // execution blocks here until it closes.
      DedicatedConverterResultsWindow window = new DedicatedConverterResultsWindow();
      DedicatedConverterResultsViewModel viewModel =
        new DedicatedConverterResultsViewModel(_resultStorage.DedicatedConverter, _timeSeries);
      window.DataContext = viewModel;
      window.Owner = Application.Current.MainWindow;
      window.ShowDialog();
    }

    /// <summary>
    /// The column is looked up by this storage's name, so each storage in one time series gets its
    /// own state of charge. The result is null when there is no time series.
    /// </summary>
    public TimeSeriesColumn StorageStateOfCharge =>
      _timeSeries?.GetTimeSeriesColumn(_resultStorage.Name, TimeSeriesData.ColumnName.StorageStateOfCharge);

    public List<MonthlyStatistics> StorageMonthlyStatistics
    {
      get
      {
        // Returns null whenever the column is missing, which matches the constructor's early
        // return.
        if (StorageStateOfCharge == null)
          return null;
        return _storageMonthlyStatistics;
      }
    }

    public List<SimpleInfo> StorageEnergy
    {
      get
      {
        var result = new List<SimpleInfo>
        {
          new SimpleInfo("Energy In", _resultStorage.EnergyIn),
          new SimpleInfo("Energy Out", _resultStorage.EnergyOut),
          new SimpleInfo("Storage Depletion", _resultStorage.StorageDepletion),
          new SimpleInfo("Losses", _resultStorage.Losses),
          new SimpleInfo("Annual Throughput", _resultStorage.AnnualThroughput),
          new SimpleInfo("Annual EFCs", _resultStorage.AnnualEfcs),
          new SimpleInfo("Average Daily EFCs", _resultStorage.DailyEfcs)
        };
        // Average Energy Cost is placed first, and only when the PeakShaving module is off.
        if (!StaticHomerBase.ModuleManager.PeakShaving)
          result.Insert(0,
            new SimpleInfo("Average Energy Cost", _resultStorage.AverageEnergyCost));
        if (_resultStorage.BatteryRenewableFraction != null)
          result.Add(new SimpleInfo("Renewable Fraction",
            _resultStorage.BatteryRenewableFraction));
        result.AddRange(_resultStorage.ExtensionResults.Select(er => new SimpleInfo(er)));
        // A missing Maintenance object counts as no schedule. Operating hours come from the
        // summary, converted to decimal.
        if (_problemStorage.Maintenance?.UseMaintenanceSchedule ?? false)
        {
          result.Add(new SimpleInfo("Operating Hours",
            new Quantity((decimal)_storageSummary.OperatingHours, "hours")));
        }

        return result;
      }
    }

    public List<SimpleInfo> StorageConfiguration
    {
      get
      {
        List<SimpleInfo> result;
        // Quantity-based storage is described by battery counts and string layout. Any other
        // result must be ResultStoragePowerAndCapacity, or the cast below throws
        // InvalidCastException.
        if (_resultStorage is ResultStorageQuantity storage)
        {
          result = new List<SimpleInfo>
          {
            new SimpleInfo("Batteries",
              new Quantity(storage.Batteries, "qty.")),
            new SimpleInfo("String Size",
              new Quantity(storage.StringSize, "batteries")),
            new SimpleInfo("Strings in Parallel",
              new Quantity(storage.StringsInParallel, "strings")),
            new SimpleInfo("Bus Voltage",
              new Quantity(storage.BusVoltage, "V"))
          };
        }
        else
        {
          ResultStoragePowerAndCapacity capacityStorage = (ResultStoragePowerAndCapacity) _resultStorage;
          result = new List<SimpleInfo>
          {
            new SimpleInfo("Cell Stack Capacity", capacityStorage.CellStackCapacity),
            new SimpleInfo("Usable Storage Capacity",
              capacityStorage.UsableStorageCapacity),
            new SimpleInfo("Cell Stack Life",
              capacityStorage.ExpectedLifeCellStacks),
            new SimpleInfo("Electrolyte Life", capacityStorage.ExpectedLifeElectrolyte)
          };
        }

        // Extension results always follow the type-specific rows.
        result.AddRange(_resultStorage.ExtensionResults.Select(er => new SimpleInfo(er)));

        return result;
      }
    }

    public List<SimpleInfo> StorageStatistics
    {
      get
      {
        List<SimpleInfo> result = new List<SimpleInfo>
        {
          new SimpleInfo("Autonomy", _resultStorage.Autonomy),
          new SimpleInfo("Storage Wear Cost", _resultStorage.BatteryWearCost)
        };
        // The capacity rows exist only for quantity-based storage.
        if (_resultStorage is ResultStorageQuantity quantity)
        {
          result.Add(new SimpleInfo("Nominal Capacity",
            quantity.NominalCapacity));
          result.Add(new SimpleInfo("Usable Nominal Capacity",
            quantity.UsableNominalCapacity));
          if (!_isMultiYear)
          {
            result.Add(new SimpleInfo("Lifetime Throughput",
              quantity.LifetimeThroughput));
            result.Add(new SimpleInfo("Expected Life", quantity.ExpectedLife));
          }
        }

        return result;
      }
    }

    public decimal AnnualMaximum { get; private set; }

    public decimal AnnualMinimum { get; private set; }

    public List<HistogramPoint> StorageSocHistogram
    {
      get
      {
        int[] buckets = new int[25];
        // Uses the same 25-bucket scheme as the hydrogen tank; for example, minimum 20 and maximum
        // 100 give a width of 3.2. A zero width returns null with a trace message.
        decimal scale = (AnnualMaximum - AnnualMinimum) / buckets.Length;
        if (scale == 0M)
        {
          Trace.WriteLine("The AnnualMaximum and the Annual Minimum is equal");
          return null;
        }

        foreach (decimal pValue in StorageStateOfCharge.Values)
        {
          // The cast truncates and the index is then clamped. With minimum 20 and width 3.2, a
          // charge of 21 falls in bucket 0. A charge of 100 computes 25 and is moved into bucket
          // 24.
          int idx = (int) ((pValue - AnnualMinimum) / scale);
          if (idx < 0)
            idx = 0;
          if (idx > buckets.Length - 1)
            idx = buckets.Length - 1;
          buckets[idx]++;
        }

        List<HistogramPoint> result = new List<HistogramPoint>(buckets.Length);

        // Frequency is the percentage of all samples falling in the bucket. Value is the bucket's
        // lower edge, minimum plus i times the width, rounded to two decimals.
        result.AddRange(buckets.Select((t, i) => new HistogramPoint
        {
          Frequency =
            100M * t / StorageStateOfCharge.Count,
          Value = Math.Round(AnnualMinimum + i * scale, 2)
        }));

        return result;
      }
    }
  }
}
