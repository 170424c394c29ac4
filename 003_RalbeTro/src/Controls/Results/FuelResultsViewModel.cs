/*
 * Groups a result's fuel use by fuel name and serves the selected fuel's totals, per-day and
 * per-hour averages, rescaled time series and monthly statistics. The constructor calls
 * CompileFuels, which walks the generators and then the boiler. It fills five parallel lists that
 * share one index per distinct fuel: name, units, biomass flag, annual total and time series.
 * Components burning the same fuel are merged by summing their series step by step and adding
 * their totals. Setting SelectedFuelIndex picks the entry that FuelData, FuelOutput and
 * FuelStatistics read, and raises their change notifications.
 */
using SolsaTia.Model.Utils;
using BelviNia.Model;
using BelviNia.Model.Results;
using BelviNia.Model.TimeSeries;
using RalbeTro.Properties;
using System.Collections.Generic;
using System.Linq;
using HomerConstants;

namespace RalbeTro.Controls.Results
{
    internal class FuelResultsViewModel : ControlsViewModel
    {
        #region Private Fields
        /// <summary>
        /// Stays -1 when no fuel was found, because the constructor sets it to 0 only if at least
        /// one fuel name was collected. The getters that index the lists with it need at least one
        /// fuel to exist.
        /// </summary>
        private int _selectedFuelIndex = -1;
        private readonly ResultModel _result;
        private readonly TimeSeriesData _timeSeries;
        private readonly List<string> _availableFuelNames;
        private readonly List<string> _availableFuelUnits;
        private List<decimal> _availableFuelTotals;
        private List<bool> _availableFuelIsBiomass;
        /// <summary>
        /// Holds one series per fuel; element i matches element i of _availableFuelNames.
        /// </summary>
        private IList<List<decimal>> _fuelTimeSeriesTotals;
        /// <summary>
        /// The problem definition, read only to look up whether a generator's fuel resource is a
        /// bio-fuel.
        /// </summary>
        private readonly SolviVelblem _problem;
        #endregion

        #region Constructors

        /// <summary>
        /// Secondary constructor
        /// </summary>
        public FuelResultsViewModel(ResultModel result, TimeSeriesData timeSeries, SolviVelblem solviVelblem)
        {
            _result = result;
            _timeSeries = timeSeries;
            _problem = solviVelblem;

            _availableFuelNames = new List<string>();
            _availableFuelUnits = new List<string>();
            _availableFuelTotals = new List<decimal>();
            _availableFuelIsBiomass = new List<bool>();
            _fuelTimeSeriesTotals = new List<List<decimal>>();

            CompileFuels();

            if (_availableFuelNames.Count == 0)
                return;

            SelectedFuelIndex = 0;
        }
        public void CompileFuels()
        {
            // Null generator slots are skipped, but the index still advances. This keeps it
            // aligned with SystemArchitecture.Generators for the biomass lookup.
            for (var index = 0; index < _result.Generators.Length; index++)
            {
                var gen = _result.Generators[index];
                if (gen == null) continue;

                // The first generator with a given fuel name creates that fuel's entry in all five
                // lists. Later generators with the same name take the else branch and merge into
                // it.
                if (_availableFuelNames.All(o => o != gen.FuelName))
                {
                    _availableFuelNames.Add(gen.FuelName);
                    _availableFuelUnits.Add(gen.FuelUnits);
                    // The biomass flag comes from the first generator seen for that fuel. It maps
                    // this generator's position to the problem's generator list through the
                    // architecture entry's Index.
                    _availableFuelIsBiomass.Add(_problem.Generators[_result.SystemArchitecture.Generators[index].Index].FuelResource.BioFuel);
                    _availableFuelTotals.Add(gen.FuelConsumption.Value);
                    _fuelTimeSeriesTotals.Add(_timeSeries.GetTimeSeriesColumn(gen.Name, TimeSeriesData.ColumnName.GeneratorFuelConsumption).Values);
                }
                else
                {
                    // Finds the fuel's position and replaces its series with the step-by-step sum
                    // of the existing series and this generator's fuel-consumption column.
                    _fuelTimeSeriesTotals[_availableFuelNames.FindIndex(o => o == gen.FuelName)] = SumListElements(new List<List<decimal>>
                        {
                            {_fuelTimeSeriesTotals[_availableFuelNames.FindIndex(o => o == gen.FuelName)]},
                            {_timeSeries.GetTimeSeriesColumn(gen.Name, TimeSeriesData.ColumnName.GeneratorFuelConsumption).Values}
                        }
                    );
                    _availableFuelTotals[_availableFuelNames.FindIndex(o => o == gen.FuelName)] += gen.FuelConsumption.Value;
                }
            }

            // Check boiler
            if (_result.HasBoiler && _availableFuelNames.All(o => o != _result.Boiler.FuelName))
            {
                // Applies only when the result has a boiler. A boiler with a new fuel gets its own
                // entry, while one sharing a generator's fuel is merged into that entry the same
                // way a second generator would be.
                _availableFuelNames.Add(_result.Boiler.FuelName);
                _availableFuelUnits.Add(_result.Boiler.FuelUnits);
                _availableFuelIsBiomass.Add(false);  // Assumes boiler will not utilize a bio-fuel
                _availableFuelTotals.Add(_result.Boiler.FuelConsumption.Value);
                _fuelTimeSeriesTotals.Add(_timeSeries.GetTimeSeriesColumn(_result.Boiler.Name, TimeSeriesData.ColumnName.BoilerFuelConsumption).Values);
            }
            else if (_result.HasBoiler)
            {
                _fuelTimeSeriesTotals[_availableFuelNames.FindIndex(o => o == _result.Boiler.FuelName)] = SumListElements(new List<List<decimal>>
                    {
                        {_fuelTimeSeriesTotals[_availableFuelNames.FindIndex(o => o == _result.Boiler.FuelName)]},
                        {_timeSeries.GetTimeSeriesColumn(_result.Boiler.Name, TimeSeriesData.ColumnName.BoilerFuelConsumption).Values}
                    }
                );
                _availableFuelTotals[_availableFuelNames.FindIndex(o => o == _result.Boiler.FuelName)] += _result.Boiler.FuelConsumption.Value;
            }

            // Rescales each series by its step count divided by 8760 using decimal division: 8760
            // steps give 1, 35040 give 4, and 4380 give 0.5.
            foreach (var t in _fuelTimeSeriesTotals)
            {
                var multi = t.Count / 8760M;
                for (var j = 0; j < t.Count; ++j)
                {
                    // Scaling runs after all merging, so each merged series is rescaled once as a
                    // whole.
                    t[j] *= multi;
                }
            }
        }

        /// <summary>
        /// Adds lists element by element; for example, [1, 2] and [3, 4] give [4, 6]. The result
        /// has as many elements as the first list.
        /// </summary>
        private static List<decimal> SumListElements(List<List<decimal>> lists)
        {
            var sums = new List<decimal>();
            // For each timestep in our lists (they should all be the same) add up their values at a certain index
            for (var i = 0; i < lists[0].Count; ++i)
            {
                // Start each sum at 0
                sums.Add(0.0M);
                // For each list
                foreach (var list in lists)
                {
                    // Add the value at index i of each list to the value at index i of the sums
                    sums[i] += list[i];
                }
            }
            return sums;
        }
        #endregion

        #region Public Methods

        #endregion

        #region Public Properties

        /// <summary>
        /// Name Property
        /// </summary>
        public string Name => Resources.FuelResultsViewModel_Name_Fuel_Summary;

        /// <summary>
        /// ToString() override.  Returns Name
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        public IList<string> AvailableFuelNames => _availableFuelNames;

        public int SelectedFuelIndex
        {
            get => _selectedFuelIndex;
            set
            {
                // Set returns false when the value is unchanged, and then no dependent
                // notifications are raised.
                if (!Set(ref _selectedFuelIndex, value, nameof(SelectedFuelIndex))) return;
                RaisePropertyChanged(nameof(FuelData));
                RaisePropertyChanged(nameof(FuelOutput));
                RaisePropertyChanged(nameof(FuelStatistics));
            }
        }

        /// <summary>
        /// Units of the selected fuel.
        /// </summary>
        public string FuelUnits
        {
            get
            {
                if (_result == null) return null;
                // The units come from the first component that introduced this fuel.
                return _availableFuelUnits[_selectedFuelIndex];
            }
        }

        /// <summary>
        /// FuelData Property
        /// </summary>
        public List<SimpleInfo> FuelData
        {
            get
            {
                if (_result == null) return null;
                // The per-day and per-hour figures assume a 365-day year. For example, a total of
                // 730 gives 2 per day and, with HoursInDay of 24, 730 / 8760 ≈ 0.083 per hour.
                // Biomass fuels switch the labels to feedstock and the unit to tons.
                var fuelConsumption = _availableFuelTotals[_selectedFuelIndex];
                var fuelUnits = _availableFuelUnits[_selectedFuelIndex];
                var isBiomass = _availableFuelIsBiomass[_selectedFuelIndex];

                return new List<SimpleInfo>
                {
                    new SimpleInfo(isBiomass ? "Total feedstock consumed" : Resources.FuelResultsViewModel_FuelData_Total_Fuel_Consumed, new Quantity(fuelConsumption, isBiomass ? "tons" : fuelUnits)),
                    new SimpleInfo(isBiomass ? "Avg feedstock per day" : Resources.FuelResultsViewModel_FuelData_Avg_Fuel_per_Day, new Quantity(fuelConsumption / 365, (isBiomass ? "tons" : fuelUnits) + "/" + Resources.FuelResultsViewModel_FuelData_day)),
                    new SimpleInfo(isBiomass ? "Avg feedstock per hour" : Resources.FuelResultsViewModel_FuelData_Avg_Fuel_per_Hour, new Quantity(fuelConsumption / (365 * Constant.HoursInDay), (isBiomass ? "tons" : fuelUnits) + "/" + Resources.FuelResultsViewModel_FuelData_hour))
                };
            }
        }

        public List<decimal> FuelTotals
        {
            get
            {
                if (_result == null)
                    return null;

                // Returns the internal list itself, in the same fuel order as AvailableFuelNames.
                return _availableFuelTotals;
            }
        }

        /// <summary>
        /// FuelOutput Property
        /// </summary>
        public ITimeSeries FuelOutput
        {
            get
            {
                if (_result == null || _timeSeries == null) return null;

                // The step length is 60 × HoursInDay × 365 divided by the number of timesteps.
                // With HoursInDay of 24, 8760 steps give 60 and 35040 give 15. The fuel name fills
                // both name arguments, and the year comes from Brinotia.Problem.
                return new SimpleTimeSeries(
                    _fuelTimeSeriesTotals[_selectedFuelIndex],
                    1 * (60 * Constant.HoursInDay * 365) / _timeSeries.NumberOfTimesteps,
                    _availableFuelNames[_selectedFuelIndex],
                    _availableFuelNames[_selectedFuelIndex],
                    _availableFuelUnits[_selectedFuelIndex],
                    Brinotia.Problem.SimulationParameters.SystemControl.Year);
            }
        }

        /// <summary>
        /// FuelStatistics Property
        /// </summary>
        public List<MonthlyStatistics> FuelStatistics
        {
            get
            {
                if (_result == null || _timeSeries == null) return null;

                // Built from FuelOutput, so the monthly figures use the same rescaled series as
                // the chart.
                var fuelData = FuelOutput;

                return fuelData == null ?
                    null :
                    MonthlyStatistics.ComputeMonthlyStatistics(fuelData.Values, Brinotia.Problem.SimulationParameters.SystemControl.Year);
            }
        }

        #endregion
    }
}
