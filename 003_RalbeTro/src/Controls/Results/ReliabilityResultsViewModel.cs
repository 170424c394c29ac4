/*
 * Splits simulation time series into outage and non-outage timesteps and sums up each side as
 * daily figures for display. The constructor fills OutageSeries first, because every summary
 * helper filters columns by index against it. Each SimpleInfo keeps the outage-period figure in
 * Value and the non-outage figure in Value2. Cost items reuse the runtime and fuel results and
 * scale both sides by a unit cost.
 */
using BelviNia.Model;
using BelviNia.Model.Results;
using BelviNia.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using HomerConstants;

namespace RalbeTro.Controls.Results
{
    public class ReliabilityResultsViewModel : ControlsViewModel
    {
        /// <summary>
        /// One flag per timestep, true inside an outage; index i lines up with index i of the time
        /// series columns filtered below.
        /// </summary>
        public List<bool> OutageSeries { get; } = new List<bool>();
        private readonly ResultModel _resultModel;
        private readonly SolviVelblem _problem;
        private readonly TimeSeriesData _timeSeries;
        private List<SimpleInfo> _resultItems;

        public ReliabilityResultsViewModel(ResultModel resultModel, SolviVelblem problem, TimeSeriesData timeSeries, int contextYear)
        {
            Name = "Reliability";
            _resultModel = resultModel;
            _problem = problem;
            _timeSeries = timeSeries;

            //Simulation data
            var timesteps = _problem.SimulationParameters.SystemControl.NumTimesteps;
            // Only the first random seed entry is used, truncated to int, and both outage series
            // get that same seed.
            var seed = (int)_problem.SimulationParameters.SystemControl.RandomSeed[0];
            var simYear = problem.SimulationParameters.SystemControl.Year + contextYear;

            // Any nonzero value in the generated reliability outage series marks an outage
            // timestep.
            OutageSeries.AddRange(_problem.SimulationParameters.OutageSettings.ReliabilityOutages
                .OutageTimeseries(timesteps, seed, simYear, contextYear).Select(x => x != 0));

            if (resultModel.HasResilianceOutages)
            {
                // Resiliency outages are OR-ed in per timestep; Zip stops at the shorter series,
                // so the result takes that length.
                OutageSeries = OutageSeries.Zip(_problem.SimulationParameters.OutageSettings.MultidayOutages
                    .OutageTimeseries(timesteps, seed, contextYear), (x, y) => x || y != 0).ToList();
            }

            _resultItems = new List<SimpleInfo>();
            // Items are grouped by kind: every generator's runtime, then all O&M costs, fuel use
            // and fuel costs, then battery throughput and shortage hours; null generator entries
            // are skipped.
            _resultItems.AddRange(_resultModel.Generators.Where(g => g != null)
                .Select(g => GetDailyGeneratorRuntime(g.Name)));

            _resultItems.AddRange(_resultModel.Generators.Where(g => g != null)
                .Select(g => GetDailyGeneratorOm(g.Name)));

            _resultItems.AddRange(_resultModel.Generators.Where(g => g != null)
                .Select(g => GetDailyFuelConsumption(g.Name)));

            _resultItems.AddRange(_resultModel.Generators.Where(g => g != null)
                .Select(g => GetDailyFuelCost(g.Name)));

            if (HasBattery)
            {
                _resultItems.Add(GetDailyBatteryThroughput());
            }

            _resultItems.Add(new SimpleInfo("Capacity Shortage Hours", new Quantity(GetCapacityShortageHours(true), "hours"), new Quantity(GetCapacityShortageHours(false), "hours")));
        }

        public string Name { get; }

        public override string ToString()
        {
            return Name;
        }

        public List<SimpleInfo> ResultItems
        {
            get => _resultItems;
            set => Set(ref _resultItems, value);
        }

        /// <summary>
        /// Only the first storage entry is checked or reported.
        /// </summary>
        public bool HasBattery => _resultModel.Storage.Length > 0 && _resultModel.Storage[0] != null;

        /// <summary>
        /// Keeps the entries whose index is an outage timestep, so OutageSeries needs a flag for
        /// each index of ts.
        /// </summary>
        public List<decimal> GetOutageTimesteps(List<decimal> ts)
        {
            return ts.Where((t, i) => OutageSeries[i]).ToList();
        }

        public List<decimal> GetNonOutageTimesteps(List<decimal> ts)
        {
            return ts.Where((t, i) => !OutageSeries[i]).ToList();
        }

        private SimpleInfo GetDailyBatteryThroughput()
        {
            if (!HasBattery)
            {
                return new SimpleInfo { Name = "Battery throughput (kWh/day)" };
            }

            var name = _resultModel.Storage[0].Name;
            var column = TimeSeriesData.ColumnName.StorageInputPower;

            var bessValues = _timeSeries.GetTimeSeriesColumn(name, column).Values;
            var outageBess = GetOutageTimesteps(bessValues);
            var otherBess = GetNonOutageTimesteps(bessValues);

            // The mean absolute storage input power times HoursInDay gives a daily energy figure;
            // an empty side averages the single default 0 instead of throwing.
            return new SimpleInfo
            {
                Name = "Battery throughput (kWh/day)",
                Value = outageBess.DefaultIfEmpty(0.0M).Select(Math.Abs).Average() * Constant.HoursInDay / 2, //this is to compensate for double-counting each kWh in the timeseries data
                Value2 = otherBess.DefaultIfEmpty(0.0M).Select(Math.Abs).Average() * Constant.HoursInDay / 2,
            };
        }

        private SimpleInfo GetDailyGeneratorRuntime(string gName)
        {
            // Each timestep becomes 1 when output is positive and 0 otherwise, so the average is
            // the running fraction; a fraction of 0.25 gives a quarter of HoursInDay.
            var runMinutesTs = _timeSeries.GetTimeSeriesColumn(gName, TimeSeriesData.ColumnName.GeneratorPowerOutput).Values.Select(p => p > 0 ? 1.0M : 0).ToList();

            return new SimpleInfo
            {
                Name = gName + " runtime (hours/day)",
                Value = GetOutageTimesteps(runMinutesTs).DefaultIfEmpty(0).Average() * Constant.HoursInDay,
                Value2 = GetNonOutageTimesteps(runMinutesTs).DefaultIfEmpty(0).Average() * Constant.HoursInDay,
            };
        }

        private SimpleInfo GetDailyGeneratorOm(string gName)
        {
            var generator = _problem.Generators.First(g => g.Name == gName);
            // The operating cost is interpolated at the fixed capacity, or at the first capacity
            // option when the size is optimized; First throws if no generator has this name.
            var omCost = CostUtils.InterpolateCost(generator.CostMatrix, generator.IsFixedCapacity ? generator.FixedCapacity : generator.CapacityOptimization[0]).Operating;

            var si = GetDailyGeneratorRuntime(gName);
            si.Name = gName + " O&M cost (" + CurrencySymbol + "/day)";
            // Runtime hours per day times the operating cost gives the daily O&M figure.
            si.Value *= omCost;
            si.Value2 *= omCost;
            return si;
        }

        private SimpleInfo GetDailyFuelConsumption(string gName)
        {
            var fuelUnit = _problem.Generators.First(g => g.Name == gName).FuelResource.Units;
            // Mean fuel consumption per timestep times HoursInDay gives the daily amount, and an
            // empty side yields 0.
            var fuelValues = _timeSeries.GetTimeSeriesColumn(gName, TimeSeriesData.ColumnName.GeneratorFuelConsumption).Values;
            var outageFuel = GetOutageTimesteps(fuelValues);
            var otherFuel = GetNonOutageTimesteps(fuelValues);

            return new SimpleInfo
            {
                Name = gName + " fuel consumption (" + fuelUnit + "/day)",
                Value = outageFuel.DefaultIfEmpty(0).Average() * Constant.HoursInDay,
                Value2 = otherFuel.DefaultIfEmpty(0).Average() * Constant.HoursInDay,
            };
        }

        private SimpleInfo GetDailyFuelCost(string gName)
        {
            // Only the first fuel cost sensitivity value is used to scale daily fuel consumption.
            var fuelCost = _problem.Generators.First(g => g.Name == gName).FuelResource.FuelCostSensitivity[0];

            var si = GetDailyFuelConsumption(gName);
            si.Name = gName + " fuel cost (" + CurrencySymbol + "/day)";
            si.Value *= fuelCost;
            si.Value2 *= fuelCost;
            return si;
        }

        private decimal GetCapacityShortageHours(bool duringOutage)
        {
            // Without a Capacity Shortage column both figures are zero.
            if (!_timeSeries.Columns.ContainsKey("Capacity Shortage"))
            {
                return 0.00M;
            }

            var timestepInMinutes = _problem.SimulationParameters.SystemControl.TimestepInMinutes;

            // Counts timesteps in the requested outage state with shortage above 0.000001, times
            // timestep minutes, divided by 60; for example 6 such timesteps at 15 minutes give 90
            // / 60 = 1.5 hours.
            return (decimal)(_timeSeries.Columns["Capacity Shortage"].Values.Where((c, i) => OutageSeries[i] == duringOutage && c > 0.000001M).Count() * timestepInMinutes) / 60;
        }
    }
}
