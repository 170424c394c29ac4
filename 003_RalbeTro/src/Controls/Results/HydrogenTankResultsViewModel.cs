/*
 * Presents one hydrogen tank's simulation results for display: configuration and energy rows as
 * SimpleInfo lists, monthly statistics of the stored-hydrogen time series, and a 25-bucket
 * histogram of tank level. The constructor computes the monthly statistics once and folds them
 * into AnnualMinimum and AnnualMaximum, which the histogram getter then reuses as its range. The
 * other getters rebuild their lists on every read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolsaTia.Model.Utils;
using RalbeTro.Controls.TimeSeries;
using BelviNia.Model.Results;

namespace RalbeTro.Controls.Results
{
  internal class HydrogenTankResultsViewModel : ControlsViewModel
  {
    private readonly ResultHydrogenTank _tank;

    private readonly TimeSeriesData _timeseries;

    private readonly List<MonthlyStatistics> _hyTankMonthlyStatistics;

    public HydrogenTankResultsViewModel()
    {
    }

    /// <summary>
    /// Both inputs are stored before anything else, because Name and HyTankLevel read them
    /// immediately below.
    /// </summary>
    public HydrogenTankResultsViewModel(ResultHydrogenTank tank, TimeSeriesData timeseries)
    {
      _tank = tank;
      _timeseries = timeseries;

      Name = _tank.Name;
      _hyTankMonthlyStatistics = MonthlyStatistics.ComputeMonthlyStatistics(HyTankLevel);
      // Starts from the opposite extremes so that any month's Minimum and Maximum replace them.
      AnnualMinimum = decimal.MaxValue;
      AnnualMaximum = decimal.MinValue;
      foreach (MonthlyStatistics ms in _hyTankMonthlyStatistics)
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

    public TimeSeriesColumn HyTankLevel =>
      _timeseries?.GetTimeSeriesColumn(TimeSeriesData.ColumnName.StoredHydrogen);

    public IEnumerable<SimpleInfo> HyTankConfiguration
    {
      get
      {
        return new List<SimpleInfo>
        {
          new SimpleInfo(Properties.Resources.HydrogenTankResultsViewModel_HyTankConfiguration_Hydrogen_storage_capacity,
            _tank.HydrogenStorageCapacity),
          new SimpleInfo(Properties.Resources.HydrogenTankResultsViewModel_HyTankConfiguration_Energy_storage_capacity,
            _tank.EnergyStorageCapacity),
          new SimpleInfo(Properties.Resources.HydrogenTankResultsViewModel_HyTankConfiguration_Tank_autonomy, _tank.TankAutonomy)
        };
      }
    }

    public IEnumerable<SimpleInfo> HyTankEnergy
    {
      get
      {
        List<SimpleInfo> result = new List<SimpleInfo>
        {
          new SimpleInfo(Properties.Resources.HydrogenTankResultsViewModel_HyTankEnergy_Content_at_beginning_of_year,
            _tank.ContentAtBeginningOfYear),
          new SimpleInfo(Properties.Resources.HydrogenTankResultsViewModel_HyTankEnergy_Content_at_end_of_year, _tank.ContentAtEndOfYear)
        };
        // Tank-specific extension results are appended after the two fixed content rows.
        result.AddRange(_tank.ExtensionResults.Select(er => new SimpleInfo(er)));
        return result;
      }
    }

    public IEnumerable<MonthlyStatistics> HyTankMonthlyStatistics
    {
      get
      {
        // Hides the statistics when the stored-hydrogen column is absent, even though the
        // constructor already computed the list.
        if (HyTankLevel == null)
          return null;
        return _hyTankMonthlyStatistics;
      }
    }

    public decimal AnnualMaximum { get; private set; }

    public decimal AnnualMinimum { get; private set; }

    public IEnumerable<HistogramPoint> HyTankHistogram
    {
      get
      {
        // The annual range is split into 25 equal-width buckets. A zero width, meaning a flat
        // level all year, yields no histogram instead of a division by zero.
        int[] buckets = new int[25];
        decimal scale = (AnnualMaximum - AnnualMinimum) / buckets.Length;
        if (scale == 0M)
          return null;
        foreach (decimal pValue in HyTankLevel.Values)
        {
          // The decimal-to-int cast truncates. With minimum 0 and maximum 100 (width 4), a level
          // of 50 lands in bucket 12. The maximum itself computes 25, and the clamp below moves it
          // into the last bucket, 24.
          int idx = (int) ((pValue - AnnualMinimum) / scale);
          if (idx < 0)
            idx = 0;
          if (idx > buckets.Length - 1)
            idx = buckets.Length - 1;
          buckets[idx]++;
        }

        List<HistogramPoint> result = new List<HistogramPoint>(buckets.Length);

        result.AddRange(buckets.Select((t, i) => new HistogramPoint
          {Frequency = 100M * t / HyTankLevel.Count, Value = Math.Round(AnnualMinimum + i * scale, 2)}));
        return result;
      }
    }
  }
}
