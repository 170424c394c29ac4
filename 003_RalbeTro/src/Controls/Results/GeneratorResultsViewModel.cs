/*
 * Presents one generator's simulation results for a results view. The constructor stores the
 * generator result, an optional time series and the problem definition, and each property reads
 * from them on demand. The three list properties build a fresh list of labelled rows on every
 * read, so nothing is cached and a bound view sees current values whenever it reads them again.
 * The output column is looked up by the generator's name. The fuel consumption units depend on the
 * matching fuel resource in the problem.
 */
using BelviNia.Model.Results;
using System.Collections.Generic;
using System.Linq;
using RalbeTro.Properties;

namespace RalbeTro.Controls.Results
{
    class GeneratorResultsViewModel : ControlsViewModel
    {
        /// <summary>
        /// Leaves every field null; the list properties dereference the generator and the problem,
        /// so they need an instance built with the other constructor.
        /// </summary>
        public GeneratorResultsViewModel()
        {
        }

        private readonly ResultGenerator _generator;
        private readonly TimeSeriesData _timeseries;
        private readonly BelviNia.Model.SolviVelblem _problem;

        public GeneratorResultsViewModel(ResultGenerator generator, TimeSeriesData timeseries, BelviNia.Model.SolviVelblem problem)
        {
            _problem = problem;
            _generator = generator;
            _timeseries = timeseries;
            // Name is fixed at construction from the generator result and is what ToString
            // returns, so a list of these view models displays generator names.
            Name = _generator.Name;
        }

        public string Name { get; private set; }

        public override string ToString()
        {
            return Name;
        }

        public TimeSeriesColumn GeneratorOutput
        {
            get
            {
                // A null time series yields a null column rather than an exception, so a view can
                // bind to this without time series data.
                if (_timeseries == null)
                    return null;
                // The column is keyed by both the generator's name and the output kind, so each
                // generator shows its own series.
                return _timeseries.GetTimeSeriesColumn(_generator.Name, TimeSeriesData.ColumnName.GeneratorPowerOutput);
            }
        }

        public List<SimpleInfo> GeneratorFuel
        {
            get
            {
                // The fuel consumption units come from the first fuel resource whose name equals
                // the generator's fuel name: tons/yr if it is marked as biofuel, otherwise the
                // generator's own units. With no match, ?. yields null, null == true is false, and
                // the generator's units apply. The specific consumption row appends /kWh, so units
                // "L" become "L/kWh".
                var list=new List<SimpleInfo>
                {
                    new SimpleInfo(Resources.GeneratorResultsViewModel_GeneratorFuel_Fuel_Consumption, _generator.FuelConsumption.Value,
                        _problem.FuelResources.FirstOrDefault(f=>f.Name==_generator.FuelName)?.BioFuel == true ? "tons/yr" : _generator.FuelUnits),
                    new SimpleInfo(Resources.GeneratorResultsViewModel_GeneratorFuel_Specific_Fuel_Consumption, _generator.SpecificFuelConsumption.Value, _generator.FuelUnits + "/kWh"),
                    new SimpleInfo(Resources.GeneratorResultsViewModel_GeneratorFuel_Fuel_Energy_Input, _generator.FuelEnergyInput),
                    new SimpleInfo(Resources.GeneratorResultsViewModel_GeneratorFuel_Mean_Electrical_Efficiency, _generator.MeanElectricalEfficiency),
                };
                // The biomass row appears only for a positive value, so zero or negative feedstock
                // consumption hides it.
                if (_generator.BiomassFeedstockConsumption.Value > 0)
                {
                    list.Add(new SimpleInfo(Resources.GeneratorResultsViewModel_GeneratorFuel_Biomass_feedstock_consumption, _generator.BiomassFeedstockConsumption));
                }

                // Extension results come last, one row each, in the order the generator result
                // supplies them.
                list.AddRange(_generator.ExtensionResults.Select(er => new SimpleInfo(er)));

                return list;
            }
        }

        public List<SimpleInfo> GeneratorElectrical
        {
            get
            {
                var list= new List<SimpleInfo>
                {
                    new SimpleInfo(Resources.GeneratorResultsViewModel_GeneratorElectrical_Electrical_Production, _generator.ElectricalProduction),
                    new SimpleInfo(Resources.GeneratorResultsViewModel_GeneratorElectrical_Mean_Electrical_Output, _generator.MeanElectricalOutput),
                    new SimpleInfo(Resources.GeneratorResultsViewModel_GeneratorElectrical_Minimum_Electrical_Output, _generator.MinElectricalOutput),
                    new SimpleInfo(Resources.GeneratorResultsViewModel_GeneratorElectrical_Maximum_Electrical_Output, _generator.MaxElectricalOutput),
                };
                // The four thermal rows are added together or not at all, gated only on total
                // thermal production being positive.
                if(_generator.ThermalProduction.Value > 0)
                {
                    list.Add(new SimpleInfo(Resources.GeneratorResultsViewModel_GeneratorElectrical_Thermal_Production,_generator.ThermalProduction));
                    list.Add(new SimpleInfo(Resources.GeneratorResultsViewModel_GeneratorElectrical_Mean_thermal_output, _generator.MeanThermalOutput));
                    list.Add(new SimpleInfo(Resources.GeneratorResultsViewModel_GeneratorElectrical_Min__thermal_output, _generator.MinThermalOutput));
                    list.Add(new SimpleInfo(Resources.GeneratorResultsViewModel_GeneratorElectrical_Max__thermal_output, _generator.MaxThermalOutput));
                }

                return list;
            }
        }

        public List<SimpleInfo> GeneratorStatistics
        {
            get
            {
                // Six rows in a fixed order; unlike the other two lists, nothing here is
                // conditional.
                return new List<SimpleInfo>
                {
                    new SimpleInfo(Resources.GeneratorResultsViewModel_GeneratorStatistics_Hours_of_Operation, _generator.HoursOfOperation),
                    new SimpleInfo(Resources.GeneratorResultsViewModel_GeneratorStatistics_Number_of_Starts, _generator.Starts),
                    new SimpleInfo(Resources.GeneratorResultsViewModel_GeneratorStatistics_Operational_Life, _generator.Lifetime),
                    new SimpleInfo(Resources.GeneratorResultsViewModel_GeneratorStatistics_Capacity_Factor, _generator.CapacityFactor),
                    new SimpleInfo(Resources.GeneratorResultsViewModel_GeneratorStatistics_Fixed_Generation_Cost, _generator.FixedGenerationCost),
                    new SimpleInfo(Resources.GeneratorResultsViewModel_GeneratorStatistics_Marginal_Generation_Cost, _generator.MarginalGenerationCost)
                };
            }
        }
    }
}
