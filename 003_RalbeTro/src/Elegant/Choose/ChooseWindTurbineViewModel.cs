/*
 * Builds a wind turbine design that replays imported production data. The user loads a time series
 * file and enters an array size and a per-unit cost. On OK, a library wind turbine is cloned and
 * reconfigured to use that data. Import fills WindPower and clips negative values to zero. The
 * text setters parse into private numeric fields, which Valid and Ok read. Toggling
 * ProductionSelected clears all three inputs. Ok registers Component as a new design whether or
 * not production was selected.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using RalbeTro.Controls.Design;
using RalbeTro.Controls.Design.GapFiller;
using BelviNia.Model;
using BelviNia.Model.Components;
using BelviNia.Model.Optimization;
using BelviNia.Model.TimeSeries;
using BelviNia.Utils;
using JalleTro;
using Microsoft.Win32;
using LibraryService = ObvoMex.Model.LibraryService;
using LibraryItem = ObvoMex.Model.LibraryItem<BelviNia.Model.Components.WindTurbine>;
using ControlsViewModel = RalbeTro.Controls.ControlsViewModel;

namespace RalbeTro.Elegant.Choose
{
  public class ChooseWindTurbineViewModel : ChooseComponentViewModel<WindTurbine>
  {
    private ITimeSeries _windPower;
    private string _windPowerName;
    private bool _productionSelected;
    private string _windArrayCost;
    private string _windArraySize;
    /// <summary>
    /// Parsed size. A failed TryParse writes 0 here, so it only holds a usable number while
    /// WindArraySize is non-null.
    /// </summary>
    private int _windArraySizeValue;
    private decimal _windArrayCostValue;

    public ChooseWindTurbineViewModel()
    {
      ImportCommand = new RelayCommand(Import, "Wind Power Import");
      // The command parameter must be the dialog Window, because Ok casts it directly.
      OkCommand = new RelayCommand(o =>
      {
        Ok((Window)o);
      }, "CWTVM Ok");
    }

    public System.Windows.Input.ICommand ImportCommand { get; }

    public string WindArraySize
    {
      get { return _windArraySize; }
      set
      {
        if (!Set(ref _windArraySize, value, "WindArraySize")) return;

        // Text that does not parse, including null, is discarded. The backing string is nulled and
        // the view is told to refresh, so Valid fails. For example, "12a" leaves the string null
        // and _windArraySizeValue at 0.
        if (int.TryParse(_windArraySize, out _windArraySizeValue))
        {
          RaisePropertyChanged("Valid");
        }
        else
        {
          _windArraySize = null;
          RaisePropertyChanged("WindArraySize");
          RaisePropertyChanged("Valid");
        }
      }
    }

    public string WindArrayCost
    {
      get { return _windArrayCost; }
      set
      {
        if (!Set(ref _windArrayCost, value, "WindArrayCost")) return;
        // The same parse-or-clear rule as the size. Valid never checks the cost, so an empty cost
        // leaves _windArrayCostValue at 0 and Ok builds a zero-cost entry.
        if (decimal.TryParse(_windArrayCost, out _windArrayCostValue))
        {
          RaisePropertyChanged("Valid");
        }
        else
        {
          _windArrayCost = null;
          RaisePropertyChanged("WindArrayCost");
          RaisePropertyChanged("Valid");
        }
      }
    }

    public ITimeSeries WindPower
    {
      get { return _windPower; }
      set
      {
        // The dependent flags are raised even when Set saw no change, so re-importing always
        // refreshes them.
        Set(ref _windPower, value, "WindPower");
        RaisePropertyChanged("Valid");
        RaisePropertyChanged("PowerValid");
        RaisePropertyChanged("HasNegativeValues");
      }
    }

    public string WindPowerName
    {
      get { return _windPowerName; }
      set { Set(ref _windPowerName, value, "WindPowerName"); }
    }

    /// <summary>
    /// This has no change notification of its own. Import sets it before assigning WindPower, and
    /// the WindPower setter then raises HasNegativeValues.
    /// </summary>
    public bool HasNegativeValues { get; set; }

    public bool ProductionSelected
    {
      get { return _productionSelected; }
      set
      {
        if (!Set(ref _productionSelected, value, "ProductionSelected")) return;
        // Clearing through the public setters also resets both parsed numbers to 0, because
        // TryParse on null fails and writes 0.
        WindArraySize = null;
        WindArrayCost = null;
        WindPower = null;
        RaisePropertyChanged("Valid");
      }
    }

    public bool Valid
    {
      get
      {
        // && binds tighter than ||. The result is valid when production is off, or when data is
        // loaded and the size parses to a positive integer. For example, "0" or "-3" fails.
        return !ProductionSelected || WindPower != null && !string.IsNullOrWhiteSpace(WindArraySize) &&
               _windArraySizeValue > 0;
      }
    }

    public bool PowerValid => WindPower != null;

    private void Ok(Window window)
    {
      // DialogResult is set before the component is built. In WPF this closes a window that was
      // opened with ShowDialog.
      window.DialogResult = true;
      if (ProductionSelected)
      {
        WindTurbine component = null;
        if (StaticBrinotiaBase.CurrentProduct == StaticBrinotiaBase.ProductKind.Pro)
        {
          // Pro builds prefer the library item named "Imported Wind" and fall back to the first
          // wind turbine. First throws if the library has none.
          var imported = LibraryService.Instance.GetItems<WindTurbine>()
            .FirstOrDefault(x => x.Name == "Imported Wind")?.Data.Clone() ??
            LibraryService.Instance.GetItems<WindTurbine>().First().Data.Clone();
          component = imported;
        }
        else
        {
          component = LibraryService.Instance.GetDefault<WindTurbine>().Data.Clone();
        }
        
        Component = component;
        Component.Optimizer.UseOptimizer = false;
        Component.Name = "Imported Wind Production";
        Component.Abbreviation = "Imported Wind";
        // Capacity is fixed at 1 and production is divided by the array size below, so each
        // quantity unit carries per-unit output. For example, size 10 with a 50 kW reading stores
        // 5.
        Component.Capacity = 1;
        // Per-unit cost times the number of units. A cost of 1200 and a size of 10 give 12000,
        // used for both initial and replacement cost.
        var arrayCost = _windArrayCostValue * _windArraySizeValue;
        // The quantity search is narrowed to two choices: none, or the full array size.
        Component.QuantityOptimization.Clear();
        Component.QuantityOptimization.Add(0);
        Component.QuantityOptimization.Add(_windArraySizeValue);
        Component.CostMatrix.Clear();
        Component.CostMatrix.Add(new Cost
        {
          Quantity = _windArraySizeValue, Initial = arrayCost,
          Replacement = arrayCost
        });
        Component.ImportedProductionData = WindPower.Values.Select(x => x / _windArraySizeValue).ToList();
        Component.UseImportedProductionData = true;
        
      }
      // This runs in both branches. Without production selected, the design is whatever Component
      // already holds.
      var libraryItem = new LibraryItem { Data = Component };
      libraryItem.Name = Component.Name;
      ControlsViewModel.DesignPage.AddDesign(typeof(WindTurbine).Name, libraryItem, false);
    }

    private void Import()
    {
      var ofd = new OpenFileDialog
      {
        Title = "Import Wind Power",
        DefaultExt = ".*"
      };
      // ShowDialog returns a nullable bool. Cancelling or closing the dialog gives something other
      // than true, and nothing changes.
      var result = ofd.ShowDialog();
      if (result != true) return;
      try
      {
        var data = new CombinedImportViewModel().Import(ofd.FileName);
        // A null or empty import is ignored silently, with no message and no change to WindPower.
        if ((data?.Count ?? 0) > 0)
        {
          // The flag is reset on each import, so a clean file clears an earlier warning.
          HasNegativeValues = false;
          if (data.Any(x => x < 0))
          {
            HasNegativeValues = true;
            data = data.Select(x => Math.Max(x, 0)).ToList();
          }
          // The second argument is 525600 integer-divided by the sample count. For example, 8760
          // values give 60. Counts that do not divide evenly are truncated, and more than 525600
          // values give 0.
          WindPower = new SimpleTimeSeries(data, 525600 / data.Count, "Wind Power", "{0} Power Output/Wind", "kW",
            ControlsViewModel.Brinotia.Problem.SimulationParameters.SystemControl.Year);
          WindPowerName = Path.GetFileName(ofd.FileName);
          var message = $"Successfully imported wind production data from {WindPowerName}";
          if (HasNegativeValues) message += "\n\nNote: Data has negative values, which are treated as zeroes.";
          MessageBox.Show(message);
        }
      }
      catch (Exception e)
      {
        // Any failure in parsing or building the series is logged and shown, and the earlier
        // WindPower is kept.
        Trace.WriteLine(e);
        MessageBox.Show($"Error importing time series:\n{e.Message}", "Error", MessageBoxButton.OK);
      }
    }
  }
}
