using System;
using System.Collections.Generic;
using System.Linq;
using BelviNia.Model;
using BelviNia.Model.Results;
using BelviNia.Utils;
using HomerConstants;

namespace RalbeTro.Controls.Results
{
    /// <summary>
    /// Figures of an event window (see ResultEventContext), shared by the resilience results and
    /// the report sections: the renewable power through the window, and daily generator, fuel and
    /// battery figures of the event run (Value) and the compared run (Value2).
    /// </summary>
    public static class ResultViewModelUtils
    {
        /// <summary>
        /// The summed output of the PV, wind, hydro, hydrokinetic and custom components of the
        /// event run, step by step through the window; zeros when there are none.
        /// </summary>
        public static List<TimeStepData> GetRenewablePower(ResultEventContext context)
        {
            var ts = context.TimeSeries1;
            var result = context.Result1;
            var series = new List<List<TimeStepData>>();
            void Add(TimeSeriesColumn column)
            {
                if (column != null) series.Add(Window(column.TimeSteps, context));
            }
            foreach (var pv in result?.Pvs?.Where(x => x != null) ?? Enumerable.Empty<ResultPv>())
                Add(ts.GetTimeSeriesColumn(pv.Name, TimeSeriesData.ColumnName.PvPowerOutput));
            foreach (var wind in result?.WindTurbines?.Where(x => x != null) ?? Enumerable.Empty<ResultWindTurbine>())
                Add(ts.GetTimeSeriesColumn(wind.Name, TimeSeriesData.ColumnName.WindTurbinePowerOutput));
            foreach (var custom in result?.Customs?.Where(x => x != null) ?? Enumerable.Empty<ResultCustom>())
                Add(ts.GetTimeSeriesColumn(custom.Name, TimeSeriesData.ColumnName.CustomPowerOutput));
            Add(ts.GetTimeSeriesColumn(TimeSeriesData.ColumnName.HydroPowerOutput));
            Add(ts.GetTimeSeriesColumn(TimeSeriesData.ColumnName.HydrokineticPowerOutput));

            if (series.Count == 0)
            {
                // The window's times are taken from the load, the one column every run has.
                var load = ts.GetTimeSeriesColumn(TimeSeriesData.ColumnName.AcPrimaryLoad) ?? ts.Columns.Values.FirstOrDefault();
                return load == null
                    ? new List<TimeStepData>()
                    : Window(load.TimeSteps, context).Select(t => new TimeStepData { Time = t.Time, Value = 0 }).ToList();
            }
            return SumTimeStepData(series);
        }

        /// <summary>
        /// Step-by-step sums of the series; the times and the length are those of the first
        /// series. No series gives an empty list.
        /// </summary>
        public static List<TimeStepData> SumTimeStepData(IEnumerable<List<TimeStepData>> series)
        {
            var list = series?.Where(s => s != null).ToList() ?? new List<List<TimeStepData>>();
            if (list.Count == 0) return new List<TimeStepData>();
            var output = list[0].Select(s => new TimeStepData { Time = s.Time, Value = 0 }).ToList();
            foreach (var s in list)
                for (var i = 0; i < Math.Min(s.Count, output.Count); i++)
                    output[i].Value += s[i].Value;
            return output;
        }

        /// <summary>Hours per day the generator runs through the window.</summary>
        public static SimpleInfo GetDailyGeneratorRuntime(ResultEventContext context)
        {
            return new SimpleInfo
            {
                Name = $"{context.GeneratorName} runtime (hours/day)",
                Value = DailyGeneratorHours(context, context.TimeSeries1),
                Value2 = DailyGeneratorHours(context, context.TimeSeries2)
            };
        }

        /// <summary>Operating cost per day: the running hours times the generator's hourly operating cost (at its fixed size, else its first optimized size).</summary>
        public static SimpleInfo GetDailyGeneratorOm(ResultEventContext context)
        {
            var generator = context.Problem.Generators.First(g => g.Name == context.GeneratorName);
            var operatingCost = CostUtils.InterpolateCost(generator.CostMatrix,
                generator.IsFixedCapacity ? generator.FixedCapacity : generator.CapacityOptimization[0]).Operating;
            return new SimpleInfo
            {
                Name = $"{context.GeneratorName} O&M cost ({context.CurrencySymbol}/day)",
                Value = DailyGeneratorHours(context, context.TimeSeries1) * operatingCost,
                Value2 = DailyGeneratorHours(context, context.TimeSeries2) * operatingCost
            };
        }

        /// <summary>Fuel burnt per day through the window, in the fuel's units.</summary>
        public static SimpleInfo GetDailyFuelConsumption(ResultEventContext context)
        {
            var units = context.Problem.Generators.First(g => g.Name == context.GeneratorName).FuelResource.Units;
            return new SimpleInfo
            {
                Name = $"{context.GeneratorName} fuel consumption ({units}/day)",
                Value = DailyAverage(context, context.TimeSeries1?.GetTimeSeriesColumn(context.GeneratorName, TimeSeriesData.ColumnName.GeneratorFuelConsumption)) * Constant.HoursInDay,
                Value2 = DailyAverage(context, context.TimeSeries2?.GetTimeSeriesColumn(context.GeneratorName, TimeSeriesData.ColumnName.GeneratorFuelConsumption)) * Constant.HoursInDay
            };
        }

        /// <summary>Fuel cost per day: the daily fuel times the first fuel price.</summary>
        public static SimpleInfo GetDailyFuelCost(ResultEventContext context)
        {
            var consumption = GetDailyFuelConsumption(context);
            var fuelPrice = context.Problem.Generators.First(g => g.Name == context.GeneratorName).FuelResource.FuelCostSensitivity[0];
            return new SimpleInfo
            {
                Name = $"{context.GeneratorName} fuel cost ({context.CurrencySymbol}/day)",
                Value = consumption.Value * fuelPrice,
                Value2 = consumption.Value2 * fuelPrice
            };
        }

        /// <summary>
        /// Energy through the first battery per day: the mean absolute power through the window
        /// times 24 hours, halved since each kWh goes in and comes out.
        /// </summary>
        public static SimpleInfo GetDailyBatteryThroughput(ResultEventContext context)
        {
            const string name = "Battery throughput (kWh/day)";
            var storage = FirstStorage(context.Result1);
            if (storage == null) return new SimpleInfo { Name = name };
            decimal Throughput(TimeSeriesData ts)
            {
                var column = ts?.GetTimeSeriesColumn(storage.Name, TimeSeriesData.ColumnName.StorageInputPower);
                var values = column == null ? new List<decimal>() : Window(column.Values, context);
                return values.Count == 0 ? 0 : values.Select(Math.Abs).Average() * Constant.HoursInDay / 2;
            }
            return new SimpleInfo { Name = name, Value = Throughput(context.TimeSeries1), Value2 = Throughput(context.TimeSeries2) };
        }

        /// <summary>The daily throughput times each run's battery wear cost.</summary>
        public static SimpleInfo GetDailyBatteryWearCost(ResultEventContext context)
        {
            var name = $"Battery wear cost ({context.CurrencySymbol}/day)";
            var storage = FirstStorage(context.Result1);
            if (storage == null) return new SimpleInfo { Name = name };
            var throughput = GetDailyBatteryThroughput(context);
            var storage2 = FirstStorage(context.Result2);
            return new SimpleInfo
            {
                Name = name,
                Value = throughput.Value * (storage.BatteryWearCost?.Value ?? 0),
                Value2 = throughput.Value2 * (storage2?.BatteryWearCost?.Value ?? 0)
            };
        }

        private static ResultStorage FirstStorage(ResultModel result)
        {
            return result?.Storage != null && result.Storage.Length != 0 ? result.Storage[0] : null;
        }

        private static decimal DailyGeneratorHours(ResultEventContext context, TimeSeriesData ts)
        {
            var column = ts?.GetTimeSeriesColumn(context.GeneratorName, TimeSeriesData.ColumnName.GeneratorPowerOutput);
            var values = column == null ? new List<decimal>() : Window(column.Values, context);
            return values.Count == 0 ? 0 : values.Select(p => p > 0 ? 1m : 0m).Average() * Constant.HoursInDay;
        }

        private static decimal DailyAverage(ResultEventContext context, TimeSeriesColumn column)
        {
            var values = column == null ? new List<decimal>() : Window(column.Values, context);
            return values.Count == 0 ? 0 : values.Average();
        }

        /// <summary>The part of a series inside the window, cut short at the series' end.</summary>
        private static List<T> Window<T>(List<T> values, ResultEventContext context)
        {
            var start = Math.Max(0, Math.Min(context.EventStartStep, values.Count));
            var count = Math.Max(0, Math.Min(context.EventDurationSteps, values.Count - start));
            return values.GetRange(start, count);
        }
    }
}
