/*
 * Turns an annual hydrogen production result into rows for the hydrogen results page. It provides
 * monthly chart points per producer, production and consumption breakdowns with percentage shares,
 * excess and unmet load, and the levelized cost. Each getter builds a fresh list from the stored
 * result on every read. The tabular getters return null when no result was supplied, as happens
 * with the parameterless constructor.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Windows;

namespace RalbeTro.Controls.Results
{
  using BelviNia.Model;
  using BelviNia.Model.Results;

  internal class HydrogenViewModel : ControlsViewModel
  {
    private readonly ResultAnnualHydrogenProduction _result;

    public HydrogenViewModel()
    {
    }

    public HydrogenViewModel(ResultAnnualHydrogenProduction result)
    {
      _result = result;
    }

    public string Name => "Hydrogen";

    public override string ToString()
    {
      return this.Name;
    }

    public List<EnergyProductionItem> ChartItems
    {
      get
      {
        var items = new List<EnergyProductionItem>();

        // Months are counted from 0 here, but GetMonthName expects 1 to 13, hence month+1. All
        // electrolyzer points are added before any reformer points.
        for (int month = 0; month < _result.MonthlyElectrolyzerProduction.Count; ++month)
        {
          items.Add(new EnergyProductionItem()
          {
            Component = Properties.Resources.HydrogenViewModel_ChartItems_Electrolyzer,
            Month = CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(month+1),
            Value = _result.MonthlyElectrolyzerProduction[month]
          });
        }

        for (int month = 0; month < _result.MonthlyReformerProduction.Count; ++month)
        {
          items.Add(new EnergyProductionItem()
          {
            Component = Properties.Resources.HydrogenViewModel_ChartItems_Reformer,
            Month = CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(month + 1),
            Value = _result.MonthlyReformerProduction[month]
          });
        }

        return items;
      }
    }

    public List<SimpleInfo> H2Production
    {
      get
      {
        if (_result == null)
          return null;

        // Each producer's share is 100 times its total divided by overall production; for example,
        // 30 of 120 gives 25. A zero overall total yields 0 instead of a division by zero, and the
        // total row is fixed at 100.
        return new List<SimpleInfo>
        {
          new SimpleInfo(
            Properties.Resources.HydrogenViewModel_ChartItems_Electrolyzer,
            _result.TotalElectrolyzerProduction,
            _result.TotalHydrogenProduction.Value == 0 ? 0 :
              (100 * _result.TotalElectrolyzerProduction.Value / _result.TotalHydrogenProduction.Value)),
          new SimpleInfo(
            Properties.Resources.HydrogenViewModel_ChartItems_Reformer,
            _result.TotalReformerProduction,
            _result.TotalHydrogenProduction.Value == 0 ? 0 :
              (100 * _result.TotalReformerProduction.Value / _result.TotalHydrogenProduction.Value)),
          new SimpleInfo(
            Properties.Resources.HydrogenViewModel_H2Production_Total,
            _result.TotalHydrogenProduction,
            100)
        };
      }
    }

    public List<SimpleInfo> H2Consumption
    {
      get
      {
        if (_result == null)
          return null;


        var results = new List<SimpleInfo>();

        // Adds one row per fueled generator, with its share of total hydrogen consumption computed
        // the same guarded way.
        foreach (ResultHydrogenFueledGenerator generator in _result.Generators)
        {
          results.Add(new SimpleInfo(
            generator.Name,
            generator.Consumption,
            _result.TotalHydrogenConsumption.Value == 0 ? 0 : 
              (100 * generator.Consumption.Value / _result.TotalHydrogenConsumption.Value)));
        }

        // The hydrogen load row follows the generators, and the total row pinned at 100 comes
        // last.
        results.Add(new SimpleInfo(
          Properties.Resources.HydrogenViewModel_H2Consumption_Hydrogen_load,
          _result.HydrogenLoad,
          _result.TotalHydrogenConsumption.Value == 0 ? 0 :
            (100 * _result.HydrogenLoad.Value / _result.TotalHydrogenConsumption.Value)));
        results.Add(new SimpleInfo(
          Properties.Resources.HydrogenViewModel_H2Production_Total,
          _result.TotalHydrogenConsumption,
          100));

        return results;
      }
    }

    public List<SimpleInfo> H2Excess
    {
      get
      {
        if (_result == null)
          return null;

        var res = new List<SimpleInfo>
        {
          new SimpleInfo(
            Properties.Resources.HydrogenViewModel_H2Excess_Excess_hydrogen,
            _result.ExcessHydrogen,
            _result.TotalHydrogenProduction.Value == 0 ? 0 :
              (100 * _result.ExcessHydrogen.Value / _result.TotalHydrogenProduction.Value))
        };

        // Unmet load is expressed against production plus unmet load; for example, 90 produced and
        // 10 unmet gives 10. Excess hydrogen above is measured against production alone.
        var unmetHydrogenLoadPercentage = (_result.TotalHydrogenProduction.Value + _result.UnmetHydrogenLoad.Value) == 0 ? 
          0 : 100 * _result.UnmetHydrogenLoad.Value / (_result.TotalHydrogenProduction.Value + _result.UnmetHydrogenLoad.Value);
        res.Add(new SimpleInfo("Unmet Hydrogen Load", _result.UnmetHydrogenLoad, unmetHydrogenLoadPercentage));

        return res;
      }
    }

    public List<SimpleInfo> H2Levelized
    {
      get
      {
        if (_result == null)
          return null;

        return new List<SimpleInfo>
        {
          new SimpleInfo(
            RalbeTro.Properties.Resources.HydrogenViewModel_H2Levelized_Levelized_COH,
            _result.LevelizedCostOfHydrogen)
        };
      }
    }
  }
}
