/*
 * Compares one simulated year with an outage against the same year under normal operation, over
 * the outage window only. The constructor takes that year's problem from the outage result,
 * derives the window's first timestep and its length in timesteps, and builds the comparison table
 * rows. Every chart series and table value slices both runs' time series over that same window, so
 * the two columns stay aligned step for step. Value is the outage run, Value2 the normal run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using RalbeTro.Utils;
using BelviNia.Model;
using BelviNia.Model.Components;
using static BelviNia.Model.Homer;
using BelviNia.Model.Outages;
using BelviNia.Model.Results;
using BelviNia.Utils;
using HomerConstants;

namespace RalbeTro.Controls.Results
{
    public class ResiliencyResultsViewModel : ControlsViewModel
    {
        private readonly BelviNia.Model.Homer.DetailedResults _result;
        private readonly BelviNia.Model.Homer.DetailedResults _outageResult;
        private readonly int _year;
        private readonly SolviVelblem _problem;
        private readonly int _outageStartStep;
        private readonly int _outageDurationStep;
        private readonly MultidayOutages _outage;
        private List<SimpleInfo> _resultItems;

        public ResiliencyResultsViewModel(DetailedResults result, DetailedResults outageResult, int year)
        {
            Name = "Resilience";

            _result = result;
            _outageResult = outageResult;
            _year = year;
            _problem = _outageResult.ResultProblems[_year];

            _outage = _problem.SimulationParameters.OutageSettings.MultidayOutages;
            // Integer steps per hour, e.g. 35040 timesteps over 8760 hours gives 4.
            var timestepsPerHour = _problem.SimulationParameters.SystemControl.NumTimesteps/8760;
            _outageStartStep = _outage.OutageStartStep(_problem.SimulationParameters.SystemControl.NumTimesteps, (int)_problem.SimulationParameters.SystemControl.RandomSeed[0], _year);
            // Duration in days converted to steps, e.g. 2 days × 24 × 4 = 192 steps.
            _outageDurationStep = (int)Math.Round(_outage.DurationDays[0]*Constant.HoursInDay*timestepsPerHour);

            RenewablePower = ResultViewModelUtils.GetRenewablePower(CreateContext());

            _resultItems = new List<SimpleInfo>();

            var generators = _result.ResultModels[_year].Generators.Where(g => g != null).Select(g => CreateContext(g.Name)).ToList();

            // With a zero-length window the table stays empty, while RenewablePower has already
            // been built.
            if (_outageDurationStep == 0)
            {
                return;
            }

            // Rows are grouped by metric, not by generator: all runtimes, then all O&M costs, then
            // fuel use, then fuel cost.
            _resultItems.AddRange(generators.Select(ResultViewModelUtils.GetDailyGeneratorRuntime));
            _resultItems.AddRange(generators.Select(ResultViewModelUtils.GetDailyGeneratorOm));
            _resultItems.AddRange(generators.Select(ResultViewModelUtils.GetDailyFuelConsumption));
            _resultItems.AddRange(generators.Select(ResultViewModelUtils.GetDailyFuelCost));

            if (HasBattery)
            {
                _resultItems.Add(ResultViewModelUtils.GetDailyBatteryThroughput(CreateContext()));
                _resultItems.Add(ResultViewModelUtils.GetDailyBatteryWearCost(CreateContext()));
            }

            // Annual totals rather than window values, outage run first.
            _resultItems.Add(new SimpleInfo(
                "Capacity shortage hours",
                new Quantity(_outageResult.ResultModels[_year].AnnualStatistics.CapacityShortageHours, "hours"),
                new Quantity(_result.ResultModels[_year].AnnualStatistics.CapacityShortageHours, "hours")));

            _resultItems.Add(new SimpleInfo(
                "Unmet load (kWh)",
                _outageResult.ResultModels[_year].AnnualStatistics.UnmetLoad,
                _result.ResultModels[_year].AnnualStatistics.UnmetLoad));
        }

        /// <summary>
        /// Bundles the window and both runs for the shared result helpers; an empty generator name
        /// is used for system-wide metrics.
        /// </summary>
        ResultEventContext CreateContext(string generatorName = "")
        {
            return new ResultEventContext()
            {
                CurrencySymbol = CurrencySymbol,
                EventStartStep = _outageStartStep,
                EventDurationSteps = _outageDurationStep,
                GeneratorName = generatorName,
                Problem = _problem,
                Result1 = _outageResult.ResultModels[_year],
                TimeSeries1 = _outageResult.TimeSeries[_year],
                Result2 = _result.ResultModels[_year],
                TimeSeries2 = _result.TimeSeries[_year]
            };
        }

        /// <summary>
        /// Days past 364 are clamped so Dec 31 of a leap year maps onto day 365's hours; e.g. Jan 2
        /// at 03:00 gives 1 × 24 + 3 = 27.
        /// </summary>
        private int HourOfYear(DateTime dt)
        {
            return Math.Min(dt.DayOfYear - 1, 364)*Constant.HoursInDay + dt.Hour;
        }

        public string Name { get; }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Chart tick spacing in hours aiming at about five ticks. Over a day it rounds to whole
        /// days, e.g. 7 days → ceil(1.4) = 2 → 48 h; a day or less rounds hours, e.g. 0.5 day →
        /// ceil(2.4) = 3 h.
        /// </summary>
        public int HoursPerTick
        {
            get
            {
                if (_outage.DurationDays[0] > 1)
                {
                    return (int)Math.Ceiling(_outage.DurationDays[0] / 5) * Constant.HoursInDay;
                }
                else
                {
                    return (int)Math.Ceiling(_outage.DurationDays[0] / 5 * Constant.HoursInDay);
                }
            }
        }

        /// <summary>
        /// Multi-day outages drop the time of day from axis labels.
        /// </summary>
        public string XLabelFormat
        {
            get
            {
                if (_outage.DurationDays[0] > 1)
                {
                    return "MMM dd";
                }
                else
                {
                    return "MMM dd HH:mm";
                }
            }
        }

        public List<TimeStepData> RenewablePower { get; }

        public List<TimeStepData> GeneratorPowerOutage => GeneratorTotalOutputSeries(_outageResult);

        public List<TimeStepData> GeneratorPowerNormal => GeneratorTotalOutputSeries(_result);

        /// <summary>
        /// Sums every non-null generator's output over the window into one series; with no
        /// generators it falls back to a zero series.
        /// </summary>
        private List<TimeStepData> GeneratorTotalOutputSeries(DetailedResults result)
        {
            return SumTimeStepData(
                result.ResultModels[_year].Generators.Where(g => g != null).Select(g =>
                    result.TimeSeries[_year].GetTimeSeriesColumn(g.Name, TimeSeriesData.ColumnName.GeneratorPowerOutput).TimeSteps.GetRange(_outageStartStep, _outageDurationStep)).ToList());
        }

        /// <summary>
        /// A run without an unmet-load column yields an empty list.
        /// </summary>
        public List<TimeStepData> UnmetLoad => UnmetLoadSeries(_outageResult) ?? new List<TimeStepData>();

        private List<TimeStepData> UnmetLoadSeries(DetailedResults result)
        {
            return result.TimeSeries[_year].GetTimeSeriesColumn(TimeSeriesData.ColumnName.UnmetLoad)?.TimeSteps.GetRange(_outageStartStep, _outageDurationStep);
        }

        /// <summary>
        /// Zero-valued series carrying the window's timestamps, taken from the normal run's first
        /// column.
        /// </summary>
        private List<TimeStepData> EmptyTimeseries
        {
            get {
                return new List<TimeStepData>(_result.TimeSeries[_year].Columns.First().Value.TimeSteps.GetRange(_outageStartStep, _outageDurationStep)
                        .Select(t => new TimeStepData {Time = t.Time, Value = 0}));
            } 
        }

        /// <summary>
        /// Element-wise sum, e.g. [1, 2] and [3, 0] give [4, 2]. The result's length and timestamps
        /// come from the first series; all inputs are slices of the same window length.
        /// </summary>
        private List<TimeStepData> SumTimeStepData(List<List<TimeStepData>> ses)
        {
            if (ses.IsEmpty())
            {
                return EmptyTimeseries;
            }

            // Fresh objects so adding values never alters the source time series.
            var output = new List<TimeStepData>(ses.First().Select(s => new TimeStepData {Time = s.Time, Value = 0}));

            foreach (var se in ses)
            {
                for (var i = 0; i < se.Count; i++)
                {
                    output[i].Value += se[i].Value;
                }
            }

            return output;
        }

        public List<TimeStepData> LoadPower
        {
            get
            {
                // Falls back to zeros when the outage run has no AC primary load column.
                return _outageResult.TimeSeries[_year].GetTimeSeriesColumn(TimeSeriesData.ColumnName.AcPrimaryLoad)?.TimeSteps?.GetRange(_outageStartStep, _outageDurationStep)
                    ?? EmptyTimeseries;
            }
        }

        /// <summary>
        /// Without a battery, or without a state-of-charge column, returns a placeholder series of
        /// the window's length; Enumerable.Repeat puts the same default instance in every slot.
        /// </summary>
        public List<TimeStepData> BatterySocOutage
        {
            get
            {
                if (!HasBattery)
                {
                    return Enumerable.Repeat(new TimeStepData(), _outageDurationStep).ToList();
                }

                // HasBattery checks the normal run, but the storage name is read from the outage
                // run's first storage entry.
                var storage = _outageResult.TimeSeries[_year].GetTimeSeriesColumn(_outageResult.ResultModels[_year].Storage[0].Name, TimeSeriesData.ColumnName.StorageStateOfCharge);

                if (storage == null)
                {
                    return Enumerable.Repeat(new TimeStepData(), _outageDurationStep).ToList();
                }

                return storage.TimeSteps.GetRange(_outageStartStep, _outageDurationStep);
            }
        }

        public decimal VerticalAxisMax
        {
            get
            {
                // Shared axis range across every plotted series so curves are drawn to one scale.
                return RenewablePower.Concat(GeneratorPowerOutage).Concat(GeneratorPowerNormal).Concat(LoadPower).Concat(UnmetLoad)
                    .Select(t => t.Value).Max();
            }
        }

        public decimal VerticalAxisMin
        {
            get
            {
                return RenewablePower.Concat(GeneratorPowerOutage).Concat(GeneratorPowerNormal).Concat(LoadPower).Concat(UnmetLoad)
                    .Select(t => t.Value).Min();
            }
        }

        public List<SimpleInfo> ResultItems
        {
            get { return _resultItems; }
            set { Set(ref _resultItems, value); }
        }

        public string TableHeader1 => "During outage\n" + OutageDateString;
        public string TableHeader2 => "Normal operation\n" + OutageDateString;

        /// <summary>
        /// Adds the start step times the step length, e.g. step 100 at 60-minute steps is 6000
        /// minutes later.
        /// </summary>
        public DateTime OutageStartDate => new DateTime(_problem.SimulationParameters.SystemControl.Year).AddMinutes(_outageStartStep * _problem.SimulationParameters.SystemControl.TimestepInMinutes);

        public DateTime OutageEndDate => OutageStartDate.AddMinutes(_outageDurationStep * _problem.SimulationParameters.SystemControl.TimestepInMinutes);

        public string OutageDateString => $"{OutageStartDate:M/d HH:mm} - {OutageEndDate:M/d HH:mm}";

        /// <summary>
        /// Only the first storage slot is considered.
        /// </summary>
        public bool HasBattery => _result.ResultModels[_year].Storage.Length != 0 && _result.ResultModels[_year].Storage[0] != null;

        /// <summary>
        /// Averages the absolute storage input power over the window, scales to a day and halves
        /// it, e.g. an average of 10 kW → 10 × 24 / 2 = 120 kWh/day.
        /// </summary>
        private SimpleInfo GetDailyBatteryThroughput()
        {
            if (!HasBattery)
            {
                return new SimpleInfo {Name = "Battery throughput (kWh/day)"};
            }

            var storageName = _result.ResultModels[_year].Storage[0].Name;
            var column = TimeSeriesData.ColumnName.StorageInputPower;

            return new SimpleInfo
            {
                Name = "Battery throughput (kWh/day)",
                Value = _outageResult.TimeSeries[_year].GetTimeSeriesColumn(storageName, column).Values.GetRange(_outageStartStep, _outageDurationStep).Select(v => Math.Abs(v)).Average()*Constant.HoursInDay/2,
                Value2 = _result.TimeSeries[_year].GetTimeSeriesColumn(storageName, column).Values.GetRange(_outageStartStep, _outageDurationStep).Select(v => Math.Abs(v)).Average()*Constant.HoursInDay/2
            };
        }

        private SimpleInfo GetDailyBatteryWearCost()
        {
            var name = $"Battery wear cost ({CurrencySymbol}/day)";

            if (!HasBattery)
            {
                return new SimpleInfo {Name = name};
            }

            // Wear cost per day is the daily throughput times each run's own per-kWh wear cost.
            var throughput = GetDailyBatteryThroughput();

            return new SimpleInfo
            {
                Name = name,
                Value = throughput.Value*_outageResult.ResultModels[_year].Storage[0].BatteryWearCost.Value,
                Value2 = throughput.Value2*_result.ResultModels[_year].Storage[0].BatteryWearCost.Value
            };
        }

        private SimpleInfo GetDailyGeneratorRuntime(string gName)
        {
            return new SimpleInfo
            {
                Name = $"{gName} runtime (hours/day)",
                Value = DailyGeneratorHours(gName, _outageResult),
                Value2 = DailyGeneratorHours(gName, _result)
            };
        }

        /// <summary>
        /// Fraction of window steps with positive output times 24, e.g. 48 running steps out of 96
        /// → 0.5 × 24 = 12 hours/day; timestep length cancels out.
        /// </summary>
        private decimal DailyGeneratorHours(string name, DetailedResults result)
        {
            return result.TimeSeries[_year].GetTimeSeriesColumn(name, TimeSeriesData.ColumnName.GeneratorPowerOutput).Values.GetRange(_outageStartStep, _outageDurationStep)
                       .Select(p => p > 0 ? 1m : 0m).Average()*Constant.HoursInDay;
        }

        private SimpleInfo GetDailyGeneratorOm(string gName)
        {
            var generator = _problem.Generators.First(g => g.Name == gName);
            // Operating cost per hour is interpolated from the cost matrix at the fixed capacity,
            // or the first optimization capacity otherwise; the same rate prices both runs. First
            // throws if no problem generator has this name.
            var operatingCost = CostUtils.InterpolateCost(generator.CostMatrix, generator.IsFixedCapacity ? generator.FixedCapacity : generator.CapacityOptimization[0]).Operating;

            return new SimpleInfo
            {
                Name = $"{gName} O&M cost ({CurrencySymbol}/day)",
                Value = DailyGeneratorHours(gName, _outageResult)*operatingCost,
                Value2 = DailyGeneratorHours(gName, _result)*operatingCost
            };
        }

        private SimpleInfo GetDailyFuelConsumption(string gName)
        {
            // Units come from the generator's fuel resource so the row label matches the
            // consumption figures.
            var units = _problem.Generators.First(g => g.Name == gName).FuelResource.Units;

            return new SimpleInfo
            {
                Name = $"{gName} fuel consumption ({units}/day)",
                Value = _outageResult.TimeSeries[_year].GetTimeSeriesColumn(gName, TimeSeriesData.ColumnName.GeneratorFuelConsumption).Values.GetRange(_outageStartStep, _outageDurationStep).Average()*Constant.HoursInDay,
                Value2 = _result.TimeSeries[_year].GetTimeSeriesColumn(gName, TimeSeriesData.ColumnName.GeneratorFuelConsumption).Values.GetRange(_outageStartStep, _outageDurationStep).Average()*Constant.HoursInDay
            };
        }

        private SimpleInfo GetDailyFuelCost(string gName)
        {
            var consumption = GetDailyFuelConsumption(gName);
            // Only the first fuel price sensitivity value is used for both runs.
            var fuelPrice = _problem.Generators.First(g => g.Name == gName).FuelResource.FuelCostSensitivity[0];

            return new SimpleInfo
            {
                Name = $"{gName} fuel cost ({CurrencySymbol}/day)",
                Value = consumption.Value*fuelPrice,
                Value2 = consumption.Value2*fuelPrice
            };
        }
    }
}
